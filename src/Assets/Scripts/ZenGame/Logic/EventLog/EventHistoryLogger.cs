/*
 * Collects one exercise's history in three lists: infractions and driving errors from the
 * infraction service, breakdowns from the main vehicle's breakdown controller, and timestamped
 * events raised by per-service event factories. Zenject calls Init after injection. Init
 * subscribes to infractions and to each service's ready signal. The vehicle, traffic, environment
 * and passenger factories are built only when their service reports ready, while the orchestrator
 * factory is built at once. Every factory feeds OnEvent, which appends to eventHistoryLog. Dispose
 * detaches the infraction, breakdown and ready handlers it holds and disposes whichever factories
 * exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.Interop;
using TellaDor.Services.TrainingManager;
using TellaDor.Services.Infraction;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.EventLog
{

	[DisallowMultipleComponent]
	public class EventHistoryLogger : MonoBehaviour, IDisposable, IExerciseResult, IFinalizeInExercise
	{
		/// <summary>
		/// Zenject fills these before Init runs; the [InjectOptional] fields stay null when nothing
		/// is bound, so they are null-checked before use.
		/// </summary>
		[Inject] IInfractionService infractionService;
		[Inject] ILocalizationService localization;
		[Inject] IVehicleService vehicleService;
		[Inject] IEnvironmentService environmentService;
		[Inject] IPhysicEnvironmentService physicEnvironment;
		[Inject] IEnvironmentComponents environmentComponents;
		[Inject] ITrafficService trafficService;
		[Inject] IOrchestrator orchestrator;
		[Inject] SMKTimeManager jaltalorTimeManager;
		[InjectOptional] IPassengersService passengersService;
		[Inject] IContextService context;
		[InjectOptional] ITrainingManagerGlobalService tmGlobalService;
		[Inject] ITrainingManagerSceneService tmSceneService;

		IVehicle query;

		/// <summary>
		/// Holds both InfractionHistoryLog and DrivingErrorHistoryLog entries, chosen by category
		/// in OnInfraction.
		/// </summary>
		public List<HistoryLog> infractionHistoryLog = new List<HistoryLog>();
		/// <summary>
		/// Breakdowns are kept apart from other events and merged only when Events is read.
		/// </summary>
		public List<EventHistory> breakdownHistoryLog = new List<EventHistory>();
		public List<EventHistory> eventHistoryLog = new List<EventHistory>();


		VehicleEventLogFactory vehicleEventFactory;
		TrafficEventFactory trafficEventFactory;
		PassengersEventFactory passengsEventFactory;
		EnvironmentEventFactory environmenteventFactory;
		OrchestratorEventFactory orchestratorEventFactory;

		IBreakdownController breakdownController;

		// The exercise's results, as the end of the session reports them to the school server (EndExerciseAction).
		public Dictionary<string, string> Statistics => context.CurrentExerciseStatistics;
		/// <summary>
		/// Builds a new list on every read, with all factory events first and then all breakdowns,
		/// so entries are grouped by source rather than ordered by time. For example, a breakdown
		/// logged before two traffic events still comes last.
		/// </summary>
		public List<EventHistory> Events => eventHistoryLog.Concat(breakdownHistoryLog).ToList();
		/// <summary>
		/// Casts every stored entry to InfractionHistoryLog and returns a new list on each read.
		/// </summary>
		public List<InfractionHistoryLog> Infractions => infractionHistoryLog.Cast<InfractionHistoryLog>().ToList();
		public List<string> Goals { get; } = new List<string>();

		// The goals reached, taken at the exercise's end (the Training Manager clears them when the scene finalizes; the
		// editor has no runtime goals).
		public void FinalizeInExercise()
		{
			// Each objective from the global service is resolved through the scene service, and
			// only accomplished ones add their names; Goals is appended to, not cleared first.
			if (ObjectUtil.IsNotNull(tmGlobalService))
				Goals.AddRange(tmGlobalService.GetObjectives().Select(tmSceneService.GetObjective).Where(goal => goal.Accomplished()).Select(goal => goal.Name));
		}

		[Inject]
		private void Init()
		{
			TransformUtils.AddTransformTo(transform, "Events");

			infractionService.SubscribeAnyInfraction(OnInfraction);
			// The factories below need a ready service, so they are built in the ready callbacks
			// rather than here.
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
			trafficService.OnServiceReady += OnTrafficReady;
			environmentService.OnServiceReady += OnEnvironmentReady;
			if (ObjectUtil.IsNotNull(passengersService))
				passengersService.OnServiceReady += OnPassengersReady;
			
			// Built immediately so its OnLoadComplete subscription exists before loading finishes
			// and the initial event is not missed.
			orchestratorEventFactory = new OrchestratorEventFactory(localization, orchestrator, jaltalorTimeManager);
			orchestratorEventFactory.OnEvent += OnEvent;
			// Registers this component so the orchestrator calls FinalizeInExercise at the
			// exercise's end.
			orchestrator.SubscribeFinalizeInExercise(this);
		}

		private void OnVehicleReady()
		{
			// Kept in a field so Dispose can detach OnVehicleBreakdown later.
			breakdownController = vehicleService.MainVehicle.BreakdownController;
			breakdownController.OnBrokendown += OnVehicleBreakdown;
			vehicleEventFactory = new VehicleEventLogFactory(localization, vehicleService, jaltalorTimeManager, physicEnvironment);
			vehicleEventFactory.OnEvent += OnEvent;
		}

		private void OnPassengersReady(IService service)
		{
			passengsEventFactory = new PassengersEventFactory(localization, passengersService, jaltalorTimeManager);
			passengsEventFactory.OnEvent += OnEvent;
		}

		private void OnEnvironmentReady(IService service)
		{
			environmenteventFactory = new EnvironmentEventFactory(environmentService, environmentComponents, jaltalorTimeManager);
			environmenteventFactory.OnEvent += OnEvent;
		}

		private void OnTrafficReady(IService service)
		{
			trafficEventFactory = new TrafficEventFactory(localization, trafficService, jaltalorTimeManager);
			trafficEventFactory.OnEvent += OnEvent;
		}

		private void OnInfraction(InfractionEventData obj)
		{
			HistoryLog infractionHistoryLog;
			// Any category other than Infraction is logged as a driving error.
			if (obj.Category != Category.Infraction)
				infractionHistoryLog = new DrivingErrorHistoryLog(obj, localization);
			else
				infractionHistoryLog = new InfractionHistoryLog(obj, localization);
			this.infractionHistoryLog.Add(infractionHistoryLog);
		}

		private void OnVehicleBreakdown(Breakdown obj)
		{
			// Stamped with the time manager's current time when the breakdown event arrives.
			breakdownHistoryLog.Add(new BreakdownHistoryLog(obj, jaltalorTimeManager.GetCurrentTime()));
		}

		private void OnEvent(EventHistoryLog log)
		{
			eventHistoryLog.Add(log);
		}

		public void Dispose()
		{
			infractionService.UnSubscribeAnyInfraction(OnInfraction);
			// breakdownController is set only once the vehicle is ready, so it may still be null
			// here.
			if(ObjectUtil.IsNotNull(breakdownController))
				breakdownController.OnBrokendown -= OnVehicleBreakdown;
			if (ObjectUtil.IsNotNull(trafficService))
				trafficService.OnServiceReady -= OnTrafficReady;
			if (ObjectUtil.IsNotNull(environmentService))
				environmentService.OnServiceReady -= OnEnvironmentReady;

			// Each factory exists only if its service reported ready; disposing it first detaches
			// it from its service, then the logger drops its own handler.
			if (ObjectUtil.IsNotNull(vehicleEventFactory))
			{
				vehicleEventFactory.Dispose();
				vehicleEventFactory.OnEvent -= OnEvent;
			}

			if (ObjectUtil.IsNotNull(trafficEventFactory))
			{
				trafficEventFactory.Dispose();
				trafficEventFactory.OnEvent -= OnEvent;
			}

			if (ObjectUtil.IsNotNull(environmenteventFactory))
			{
				environmenteventFactory.Dispose();
				environmenteventFactory.OnEvent -= OnEvent;
			}

			if (ObjectUtil.IsNotNull(orchestratorEventFactory))
			{
				orchestratorEventFactory.Dispose();
				orchestratorEventFactory.OnEvent -= OnEvent;
			}

			if (ObjectUtil.IsNotNull(passengsEventFactory))
			{
				passengsEventFactory.Dispose();
				passengsEventFactory.OnEvent -= OnEvent;
			}
		}
	}
}
