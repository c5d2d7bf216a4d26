using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Passengers;
using UnityEngine;

// Replay of the scene's bus stops (recorded on the replay services object): whether each bus stop is shown, the
// stops taken in name order so recorder and player agree.
namespace TellaDor.Services.Replay
{
    internal static class ReplayTrafficBusStops
    {
        internal static List<GameObject> BusStops()
        {
            return Object.FindObjectsOfType<BusStopPassengersDescriptor>()
                .Select(b => b.gameObject).OrderBy(go => go.name).ToList();
        }
    }

    public class ReplayTrafficBusStopsRecorder : ReplayStatesRecorder
    {
        private List<GameObject> busStops;

        public override RecorderID ID => RecorderID.TRAFFIC_BUS_STOPS;

        protected override List<bool> CurrentStates()
        {
            if (busStops == null)
                busStops = ReplayTrafficBusStops.BusStops();
            return busStops.Select(go => go != null && go.activeSelf).ToList();
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>()) && ReplayTrafficBusStops.BusStops().Count > 0;
        }
    }

    public class ReplayTrafficBusStopsPlayer : ReplayStatesPlayer
    {
        private List<GameObject> busStops;

        public override void InitPlayer()
        {
            busStops = ReplayTrafficBusStops.BusStops();
        }

        protected override void ApplyStates(List<bool> states)
        {
            for (int i = 0; i < states.Count && i < busStops.Count; i++)
            {
                if (busStops[i] != null && busStops[i].activeSelf != states[i])
                    busStops[i].SetActive(states[i]);
            }
        }
    }
}
