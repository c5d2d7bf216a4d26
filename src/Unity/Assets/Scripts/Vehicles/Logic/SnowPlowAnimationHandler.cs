/*
 * Drives snow plow blade visuals from the plow's state and swaps colliders when the blade mode
 * changes. The constructor subscribes to OnChangeBladeMode and runs it once so the colliders start
 * out correct. Dispose removes that subscription. Each Update turns the left and right blade parts
 * about local Y and the lift parts about local X. Each angle is a percentage of the gap between
 * the part's two configured rotations, negated when Invert is set.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Handles all Snowplow Animations, such as rotations, lifting, etc...
    /// </summary>
    public class SnowPlowAnimationHandler : IUserVehicleBehaviourDeprecated
    {
        private ISnowPlow                  _snowPlow;
        private SnowPlowDescriptor         _snowPlowDescriptor;
        private INetworkMessageService     _networkMessageService;

        public SnowPlowAnimationHandler(ISnowPlow snowPlow, SnowPlowDescriptor snowPlowDescriptor,INetworkMessageService networkMessageService)
        {
            _snowPlow           = snowPlow;
            _snowPlowDescriptor = snowPlowDescriptor;
            _networkMessageService = networkMessageService;
            _snowPlow.OnChangeBladeMode += OnChangeBladeMode;
            OnChangeBladeMode();
        }

        private void OnChangeBladeMode()
        {
            foreach (var item in _snowPlowDescriptor.snowPlowObjects)
            {
                // For each plow object, exactly one of the two colliders is active: the floating
                // one in floating mode and the normal one otherwise.
                item._floatingModeCollider.SetActive(_snowPlow.IsInFloatingMode);
                item._normalModeCollider.SetActive(!_snowPlow.IsInFloatingMode);
            }
        }

        private void SendIsFloatingModeMessage(bool value)
        {
            // Wraps the flag in a single-bool message of type SnowPlowChangeFloatingMode.
            _networkMessageService.ClientSendMessageToServer(NetMessageType.SnowPlowChangeFloatingMode, new SingleBoolNetMessage(value));

        }

        public void Update()
        {
            RotateBlade();
            LiftBlade();
        }

        public void Dispose()
        {
            _snowPlow.OnChangeBladeMode -= OnChangeBladeMode;
        }

        /// <summary>
        /// Rotate the Blades using two container components and a rotation percentage
        /// </summary>
        private void RotateBlade()
        {
            foreach (var item in _snowPlowDescriptor.snowplowContainer.RotateLeftBladeContainer)
            {
                // Only the size of the gap between the two rotations matters. For example, A = 10,
                // B = 70 and TurnPercentage 0.5 give Y = 30, or −30 with Invert. X and Z keep
                // their current values.
                float angularDistance = Mathf.Abs(item.RotationA - item.RotationB);
                item.Component.transform.localEulerAngles = new Vector3(
                    item.Component.transform.localEulerAngles.x,
                    (_snowPlow.LeftBlade.TurnPercentage * angularDistance) * (item.Invert ? -1 : 1),
                    item.Component.transform.localEulerAngles.z);
            }

            foreach (var item in _snowPlowDescriptor.snowplowContainer.RotateRightBladeContainer)
            {
                // Same rule as the left side, driven by RightBlade's TurnPercentage.
                float angularDistance = Mathf.Abs(item.RotationA - item.RotationB);
                item.Component.transform.localEulerAngles = new Vector3(
                    item.Component.transform.localEulerAngles.x,
                    (_snowPlow.RightBlade.TurnPercentage * angularDistance) * (item.Invert ? -1 : 1),
                    item.Component.transform.localEulerAngles.z);
            }
        }

        private void LiftBlade()
        {
            foreach (var item in _snowPlowDescriptor.snowplowContainer.LiftBladeContainer)
            {
                // Lift uses the X axis and keeps Y and Z. For example, LiftPercentage 1 with a 40°
                // gap sets X to 40°.
                float angularDistance = Mathf.Abs(item.RotationA - item.RotationB);
                item.Component.transform.localEulerAngles = new Vector3(
                    _snowPlow.LiftPercentage * angularDistance * (item.Invert ? -1 : 1),
                    item.Component.transform.localEulerAngles.y,
                    item.Component.transform.localEulerAngles.z);

            }
        }

        public void OnFixedUpdate()
        {

        }
    }
}
