/*
 * Turns the vehicle's ESP off as a breakdown and restores it on repair, through the IAids interior
 * component found in Setup. Break records whether ESP was active, disables and deactivates it, and
 * then marks the fault. Repair reverses these steps, but only while the fault is in effect.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class ESPFailure : Breakdown
    {
        private IAids aids;

        private bool activeStateBackup;

        [Inject]
        private INetworkMessageService netService;

        public override Id Id
        {
            get
            {
                return Id.EspBroken;
            }
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            this.aids = vehicle.GetInteriorComponent<IAids>();
        }

        public override void Break()
        {
            // When ESP is already disabled there is nothing to break, so the injected network
            // service sends an error and the flag and events stay untouched.
            if (!aids.IsEspEnabled)
            {
                netService.ClientSendErrorMessage(NetError.BREAKDOWN);
            }
            else
            {
                activeStateBackup = aids.IsEspActive;
                aids.SetEspEnabled(false);
                aids.SetEspActive(false);
                base.Break();
            }
        }

        public override void Repair()
        {
            if (IsBrokenDown)
            {
                aids.SetEspEnabled(true);
                aids.SetEspActive(activeStateBackup);
                base.Repair();
            }
        }
    }
}
