/*
 * Registers the RPM needle so NeedleValueFor turns the RPM bus value into its position.
 */
using DG.Tweening;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class BPRPMBikeHandler : TruckPanelHandler
    {
        protected HDES_BP_RPM _descRPMBike;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descRPMBike = GetComponent<HDES_BP_RPM>();
            RegisterNeedle(_descRPMBike.RPMNeedle, () => NeedleValueFor(DataBusKey.RPM));
        }
    }
}
