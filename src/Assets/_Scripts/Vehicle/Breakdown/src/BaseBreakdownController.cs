/*
 * Collects the enabled Breakdown fields of the concrete vehicle controller, indexes them by Id,
 * and lets callers break, repair or toggle them one at a time or all together. Calls must come in
 * order. Zenject's Inject builds the collections and injects each breakdown. SetUserVehicle then
 * binds every breakdown to the vehicle, re-raises their break and repair callbacks as this
 * controller's events, and listens for spawn completion. When spawning completes, everything is
 * repaired locally and on the other peers. OnDestroy unhooks and disposes the breakdowns.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Reflection;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [DisallowMultipleComponent]
    public abstract class BaseBreakdownController : MonoBehaviour, IBreakdownController, IUserVehicleReliant
    {
        private List<Breakdown> breakdownList = new List<Breakdown>();

        private Dictionary<Id, Breakdown> breakdownDictionary;

        private IVehicleService vehicleService;

        private INetworkMessageService netMessageService;

        public event System.Action<Breakdown> OnBrokendown;

        public event System.Action<Breakdown> OnRepaired;

        public event System.Action<Breakdown> OnToggled;

        public event System.Action OnRepairedAll;

        [Inject]
        protected void Inject(DiContainer container, IVehicleService vehicleService, INetworkMessageService netMessageService, IVehicleWiperManager vehicleWiperManager)
        {
            CreateCollections();
            // Breakdowns are serializable plain objects rather than components, so Zenject only
            // fills their own [Inject] methods (such as DirtyGlass's) through this call; it must
            // follow CreateCollections, because the list is empty until then.
            breakdownList.ForEach((breakdown) => container.Inject(breakdown));
            this.netMessageService = netMessageService;
            this.vehicleService = vehicleService;
        }

        public List<Breakdown> GetBrokendowns()
        {
            return breakdownList.Where(b => b.IsBrokenDown).ToList();
        }

        public List<Id> GetAllVehicleBreakdowns()
        {
            return breakdownDictionary.Keys.ToList();
        }

        /// <summary>
        /// A linear scan that returns false for an unknown or disabled id. Break, Repair and Toogle
        /// instead index the dictionary and throw KeyNotFoundException for such ids.
        /// </summary>
        public bool IsBrokenDown(Id id)
        {
            for (int i = 0; i < breakdownList.Count; i++)
            {
                if (breakdownList[i].Id == id)
                    return breakdownList[i].IsBrokenDown;
            }
            return false;
        }

        public void BreakAll()
        {
            breakdownList.ForEach(breakdown => breakdown.Break());
        }

        public void Break(Id id)
        {
            breakdownDictionary[id].Break();
        }

        public void RepairAll()
        {
            breakdownList.ForEach(breakdown => breakdown.Repair());
            // Raised once, after the loop; each individual repair has already raised OnRepaired
            // and OnToggled through HandleOnRepair.
            if (OnRepairedAll != null) OnRepairedAll();
        }

        public void Repair(Id id)
        {
            breakdownDictionary[id].Repair();
        }

        public void Toogle(Id id)
        {
            breakdownDictionary[id].Toogle();
        }

        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            foreach (Breakdown b in breakdownList)
            {
                b.Setup(userVehicle);
                b.OnRepair += HandleOnRepair;
                b.OnBreakDown += HandleOnBreakDown;
            }
            // Relies on Inject having set vehicleService beforehand.
            vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        }

        private void CreateCollections()
        {
            // Disabled breakdowns are excluded from both collections, so they can't be triggered
            // by id. Two enabled fields sharing an Id make the dictionary Add below throw
            // ArgumentException.
            breakdownList = ReflectionUtils.GetAllFields<Breakdown>(this).Where(breakdown => breakdown.enabled).ToList();
            breakdownDictionary = new Dictionary<Id, Breakdown>();
            foreach (Breakdown b in breakdownList)
            {
                breakdownDictionary.Add(b.Id, b);
            }
        }


        private void HandleOnRepair(Breakdown obj)
        {
            if (OnRepaired != null) OnRepaired(obj);
            // OnToggled fires on both repair and breakdown, always after the specific event.
            if (OnToggled != null) OnToggled(obj);
        }

        private void HandleOnBreakDown(Breakdown obj)
        {
            if (OnBrokendown != null) OnBrokendown(obj);
            if (OnToggled != null) OnToggled(obj);
        }

        private void OnCompletedVehicleSpawned()
        {
            RepairAll();
            // After repairing locally, tells the other network peers to clear all their failures
            // too.
            netMessageService.ServerSendMessageToOthers(NetMessageType.REPAIR_FAILURES, new EmptyNetMessage());
        }

        private void OnDestroy()
        {
            foreach (Breakdown b in breakdownList)
            {
                b.OnRepair -= HandleOnRepair;
                b.OnBreakDown -= HandleOnBreakDown;
                b.Dispose();
            }
            // Guards the case where OnDestroy runs on an instance that was never injected.
            if (vehicleService != null)
                vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
        }
    }
}
