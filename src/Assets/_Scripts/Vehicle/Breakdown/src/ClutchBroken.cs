/*
 * Simulates a broken clutch by blocking the gearbox, and the gear preselector if one exists, until
 * repair unblocks them. Setup looks up both components, and Break acts only on manual gearboxes;
 * for an automatic gearbox it sends a network error instead.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class ClutchBroken : Breakdown
    {
        [Inject]
        private INetworkMessageService netService;

        private MotorVehicle motorVehicle;
        private IGearbox gearbox;
        private IGearPreselector gearPreselector;


        public override Id Id
        {
            get
            {
                return Id.ClutchBroken;
            }
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            gearPreselector = vehicle.GetInteriorComponent<IGearPreselector>();
            if (gearbox == null)
            {
                // Without a gearbox there is nothing to block, so Break returns early.
                enabled = false;
            }
        }

        public override void Break()
        {
            if (!enabled) return;
            if (gearbox.IsAutomatic())
            {
                netService.ClientSendErrorMessage(NetError.BREAKDOWN);
            }
            else
            {
                Block(true);
                base.Break();
            }
        }

        public override void Repair()
        {
            // Unblocks only while the breakdown is active.
            if (isBrokenDown)
            {
                Block(false);
                base.Repair();
            }
        }

        private void Block(bool isBlocked)
        {
            gearbox.SetBlocked(isBlocked);
            // The preselector is optional and is blocked only when Setup found one.
            if (gearPreselector != null)
                gearPreselector.SetBlocked(isBlocked);
        }
    }
}
