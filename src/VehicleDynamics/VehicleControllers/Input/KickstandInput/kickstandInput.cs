/*
 * Keeps the IKickstand component mounted while its button is held and dismounted when it is
 * released, using press and release events rather than polling.
 */
using System;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class kickstandInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int kickstandId = 234;

        private IKickstand kickStand;
        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            kickStand = v.GetInteriorComponent<IKickstand>();

            // Reads the button once at Init so the stand matches a button that was already held
            // before the events were subscribed.
            var isMounting = inputService.GetButton(kickstandId);
            kickStand.Mount(isMounting);

            inputService.SubscribeButtonPressed(OnMount, kickstandId);
            inputService.SubscribeButtonReleased(OnDismount, kickstandId);
        }

        private void OnMount(InputEventData obj)
        {
            kickStand.Mount(true);
        }

        private void OnDismount(InputEventData obj)
        {
            kickStand.Mount(false);
        }

        public override void Dispose()
        {
            // inputService is null when Init never ran, and nothing was subscribed then.
            if (inputService == null)
                return;

            inputService.UnsubscribeButtonPressed(OnMount, kickstandId);
            inputService.UnsubscribeButtonReleased(OnDismount, kickstandId);
        }
    }
}
