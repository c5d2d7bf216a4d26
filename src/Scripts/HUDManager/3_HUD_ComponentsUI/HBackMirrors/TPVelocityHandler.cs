/*
 * Velocity panel whose one needle follows the data bus velocity value.
 */
namespace TellaDor.HUD
{
    public class TPVelocityHandler : TruckPanelHandler
    {
        private HDES_TP_Velocity _descVelocity;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descVelocity = GetComponent<HDES_TP_Velocity>();

            base.InitializeComponent(screen, descriptor);

            RegisterNeedle(_descVelocity.VelocityNeedle, () => NeedleValueFor(DataBusKey.Velocity));
        }
    }
}
