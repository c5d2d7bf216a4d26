/*
 * Writes the traffic service's current intensity to the data bus under TrafficIntensity on each
 * Write. Create decides whether a writer is needed at all: it reads the SCENARIO exercise
 * parameter, finds the matching value in the simulation parameter database and requires its
 * HasTraffic field to be "1". Otherwise it returns null, which callers must handle.
 */
using System;
using System.Linq;
using TellaDor.Configuration;
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class TrafficWriter : IBusWriter
    {
        private IDataBusService _busService;
        private ITrafficService _trafficService;

        public static TrafficWriter Create(IDataBusService busService, 
            ITrafficService trafficService,
            IConfiguration configuration, 
            IContextService contextService)
        {
            string scene = String.Empty;
            
            bool hasTraffic = false;
            // No SCENARIO parameter leaves hasTraffic false, and so does a scenario value with no
            // match, because FirstOrDefault then gives null.
            if (contextService.OriginalExerciseParameteres
                .TryGetValue("SCENARIO", out scene))
            {
                ExerciseParamValue sceneValue = configuration.OriginalSimParametersDB.GetParamByID("SCENARIO")
                    .Values.FirstOrDefault(x => x.Value.Equals(scene));
                // Plain string comparison: only the exact text "1" enables traffic.
                hasTraffic = ObjectUtil.IsNotNull(sceneValue) && sceneValue.HasTraffic.Equals("1");
            }

            if (!hasTraffic)
                return null;
            return new TrafficWriter(busService, trafficService);
        }

        public TrafficWriter(IDataBusService busService, ITrafficService trafficService)
        {
            _busService = busService;
            _trafficService = trafficService;
        }

        public void Write()
        {
            _busService.Write(DataBusKey.TrafficIntensity, _trafficService.TrafficIntensity);
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
