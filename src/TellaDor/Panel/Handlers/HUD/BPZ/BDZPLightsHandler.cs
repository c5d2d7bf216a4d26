/*
 * Extends MSPLightsHandler with front and back work-light indicators. InitDict maps both
 * work-light keys to their sprites, and their bus changes go to the inherited ApplyOnPanel. Both
 * display overrides replace the base versions without calling them. The descriptor is fetched
 * before base.InitializeComponent runs.
 */
namespace TellaDor.HUD
{
    public class BDZPLightsHandler : MSPLightsHandler
    {
        private HDES_BDZP_Lights _descLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_BDZP_Lights>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();
            AddSprite(DataBusKey.FrontWorkLights, _descLights.FrontLights);
            AddSprite(DataBusKey.BackWorkLights, _descLights.BackLights);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
        }

        /// <summary>
        /// Sets only the two work-light sprites, each from GetValue for its key with the given
        /// state.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descLights.FrontLights, this.GetValue(DataBusKey.FrontWorkLights, state));
            SetActive(_descLights.BackLights, this.GetValue(DataBusKey.BackWorkLights, state));
        }

        /// <summary>
        /// Sets both work-light sprites to the given state directly, without reading the bus.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLights.FrontLights, state);
            SetActive(_descLights.BackLights, state);
        }
    }
}
