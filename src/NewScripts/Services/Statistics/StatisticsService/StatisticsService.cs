/*
 * Builds the exercise's statistics from a product filter and a vehicle filter, keyed by statistic
 * id, and subscribes each one to the data bus. At exercise end it finalizes each statistic, copies
 * its header and value into the context and joins their XML nodes into one string stored on the
 * context. Entries flagged for the results screen are also added to the RESULTS_STATISTICS
 * parameter block, which is cleared when initialization starts. FinalizeInScene unsubscribes the
 * statistics and OnDestroy drops them.
 */
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using TellaDor.Services.Statistics;
using TellaDor.Log;
using Zenject;
using TellaDor.Configuration;
using System;
using System.Globalization;
using VehicleDynamics;

public class StatisticsService : MonoService, IStatisticService
{
    [Inject]
    private IDataBusService busService;
    [Inject]
    private IContextService context;
    [Inject]
    private IInfractionService infractionService;
    [Inject]
    private IConfiguration configuration;
    [Inject]
    private IVehicleService vehicleService;

    private readonly string logTag = "StatisticsService";

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;
    
    /// <summary>
    /// Keyed by StatisticId.Id; product entries are added first, so a vehicle entry with the same
    /// id is skipped.
    /// </summary>
    Dictionary<int, Statist> statists;

    private ResultsParam resultsOfStatistics;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        if (CheckInstance())
        {
            if (OnServiceFailed != null) 
                OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE, string.Format("Service {0} has been instanced twice", ServiceName));
            return;
        }
        
        // The results database must hold an entry with this key; Find yields null when none
        // matches.
        resultsOfStatistics = configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_STATISTICS"));
        // Cleared so values from a previous exercise do not carry into this one.
        resultsOfStatistics.ClearValues();
        
        statists = new Dictionary<int, Statist>();

        // Order matters: the vehicle pass filters out ids that the product pass already added.
        AddStatisticsByProduct();
        AddStatisticsByVehicle();

        // The service reports ready only if every statistic subscribed without an exception;
        // otherwise the error is logged and reported as a stats failure.
        bool error = false;
        try
        {
            SubscribeBus();
        }
        catch (Exception e)
        {
            logger.LogError(logTag, e.ToString());
            if (ObjectUtil.IsNotNull(OnServiceFailed)) OnServiceFailed(this, ErrorCodes.GROUP_STATS, ErrorCodes.CODE_STATS_CANNOT_SUBSCRIBE_BUS, e.Message);
            error = true;
        }

        if (!error)
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
        }
    }

    public void FinalizeInScene()
    {
        // Null when initialization stopped at the duplicate instance check.
        if (ObjectUtil.IsNull(statists)) return;
        foreach (Statist statist in statists.Values)
        {
            statist.OnDisable();
        }
    }

    private void OnDestroy()
    {
        if (ObjectUtil.IsNotNull(statists))
        {
            statists.Clear();
            statists = null;
        }
    }
    
    public void OnExerciseEndInScene()
    {
        logger.Log(logTag, "OnExerciseEndInScene: Starts");
        if (ObjectUtil.IsNotNull(context))
        {
            string xmlStatistics = string.Empty;

            foreach(Statist statist in statists.Values)
            {
                // Lets each statistic settle its value before it is read.
                statist.OnFinalValue();

                // Invariant culture keeps numbers in one format regardless of locale, so 2.5 is
                // written as "2.5".
                context.CurrentExerciseStatistics.Add(statist.Header, Convert.ToString(statist.GetResponse(), CultureInfo.InvariantCulture));
                xmlStatistics += statist.BuildXmlNode();
            }

            context.XmlStatistics = xmlStatistics;
            logger.Log(logTag, "OnExerciseEndInScene: Exercise Statistics obtained: \n" + xmlStatistics);
		}
        IsServiceReady = false;
    }

    /*
     * Get a StaticInfo of some Statistic Header (Obtained from context at end exercise)
     * Useful to send Statistics to LORDATIA services
     */
    public Statist GetStaticInfo(string header)
    {
        // Returns the first end-exercise statistic whose header matches, or null; statistics of
        // other types with that header are ignored.
        Statist statist = null;
        foreach(Statist staticInfo in statists.Values)
        {
            if(staticInfo is EndExerciseStatist && ((EndExerciseStatist)staticInfo).Header.Equals(header))
            {
                statist = staticInfo;
                break;
            }
        }
        return statist;
    }

    private void SubscribeBus()
    {
        foreach(Statist statist in statists.Values)
        {
            statist.SubscribeBus(busService);
        }
    }

    private void AddStatisticsByProduct()
    {
        // The as-cast yields null both when the resource is missing and when it is not a
        // StatisticsFilter; either case is logged and skipped.
        StatisticsFilter productFilter = Resources.Load<ScriptableObject>(configuration.ProductModel.ProductStatisticsFilter) as StatisticsFilter;
        if(productFilter == null)
        {
            logger.Log(logTag, "Not found product statistics filter");
            return;
        }
        AddStatisticsByType(productFilter.IdsToAdd);
    }

    /// <summary>
    /// A repeated Id within one list makes Dictionary.Add throw. Types without a case create no
    /// statistic.
    /// </summary>
    private void AddStatisticsByType(List<StatisticId> statisticsToAdd)
    {
        foreach (StatisticId statisticsId in statisticsToAdd)
        {
            switch (statisticsId.StatistType)
            {
                case StatisticId.StatisticsType.Counter:
                    statists.Add(statisticsId.Id, new StatistCounter(statisticsId.Header, statisticsId.DataBusId));
                    break;
                case StatisticId.StatisticsType.ActiveCounter:
                    statists.Add(statisticsId.Id, new StatistActiveCounter(statisticsId.Header, statisticsId.DataBusId));
                    break;
                case StatisticId.StatisticsType.InfractionCounter:
                    statists.Add(statisticsId.Id, new StatistInfractionCounter(statisticsId.Header, statisticsId.InfractionId, infractionService));
                    break;
                case StatisticId.StatisticsType.EndExercise:
                    statists.Add(statisticsId.Id, new EndExerciseStatist(statisticsId.Header, statisticsId.DataBusId, statisticsId.LocutionKey));
                    break;
                case StatisticId.StatisticsType.ActiveTimer:
                    statists.Add(statisticsId.Id, new StatistActiveTimer(statisticsId.Header, statisticsId.DataBusId));
                    break;
                case StatisticId.StatisticsType.ValueTimer:
                    statists.Add(statisticsId.Id, new StatistValueTimer(statisticsId.Header, statisticsId.DataBusId, statisticsId.GearId));
                    break;
            }
            // Runs for every id, including types the switch does not handle.
            AddStatisticsAsResultsParamValue(statisticsId);
        }
    }

    private void AddStatisticsByVehicle()
    {
        StatisticsFilter vehicleFilter = vehicleService.StaticInfo.StatisticsFilter;
        if(vehicleFilter == null)
        {
            logger.Log(logTag, "Not found vehicle statistics filter");
            return;
        }

        // Example: product ids 1 and 2 with vehicle ids 2 and 3 add only id 3 from the vehicle
        // filter.
        AddStatisticsByType(vehicleFilter.IdsToAdd.FindAll(id => !statists.ContainsKey(id.Id)));
    }

    public ResultsParam GetResultsOfStatistics()
    {
        return resultsOfStatistics;
    }

    /// <summary>
    /// Only statistics flagged InResultsScreen are added, under their header and locution key with
    /// the remaining fields empty.
    /// </summary>
    private void AddStatisticsAsResultsParamValue(StatisticId statisticsId)
    {
        if (statisticsId.InResultsScreen)
        {
            resultsOfStatistics.AddValue(
                                            statisticsId.Header,
                                            statisticsId.LocutionKey,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            "RESULTS_STATISTICS"
                                        );
        }
    }
}
