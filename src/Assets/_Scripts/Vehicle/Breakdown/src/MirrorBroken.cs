/*
 * Gives both mirror faults an injected IRearviewService. The left and right subclasses switch
 * their side's rearviews off on Break and on again on Repair, each before calling the base, so the
 * flag and events follow the view change.
 */
using TellaDor.Vehicles;
using TellaDor.Common;
using TellaDor.Services.Network.Messages;
using TellaDor.Services;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// Abstract because Id stays abstract; it only adds the shared rearview service.
    /// </summary>
    public abstract class MirrorBroken : Breakdown
    {
        [Inject]
        protected IRearviewService rearviewService;
    }

    [System.Serializable]
    public class LeftMirrorsBroken : MirrorBroken
    {
        public override Id Id
        {
            get
            {
                return Id.LeftMirrorBroken;
            }
        }

        public override void Repair()
        {
            // This runs even when the mirror is not broken, so repairing an intact mirror still
            // switches it on and raises OnRepair.
            rearviewService.SwitchLeftRearviews(true);
            base.Repair();
        }

        public override void Break()
        {
            rearviewService.SwitchLeftRearviews(false);
            base.Break();
        }
    }

    [System.Serializable]
    public class RightMirrorsBroken : MirrorBroken
    {
        public override Id Id
        {
            get
            {
                return Id.RightMirrorBroken;
            }
        }

        public override void Repair()
        {
            rearviewService.SwitchRightRearviews(true);
            base.Repair();
        }

        public override void Break()
        {
            rearviewService.SwitchRightRearviews(false);
            base.Break();
        }
    }
}
