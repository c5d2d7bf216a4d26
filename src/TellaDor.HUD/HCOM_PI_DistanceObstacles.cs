/*
 * Highlights one of three obstacle-distance buttons, both when a distance is chosen in the UI and
 * when a PI_SPAWNDISTANCE network message arrives. Injection registers the network handler, and
 * OnDestroy removes it. Both the click path and the message path use the same highlight logic.
 * InitializeComponent must run before any highlight, because it stores the descriptor that holds
 * the buttons.
 */
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;

namespace TellaDor.HUD
{
    public class HCOM_PI_DistanceObstacles : AbstractHComponent
    {
        [Inject] private INetworkMessageService netMessageService;

        private HDES_PI_DistanceObstacles distanceObstaclesDescriptor;
        private NetworkMessageID networkMessageId;

        [Inject]
        private void Init()
        {
            // The returned ID is kept so OnDestroy can unregister exactly this handler.
            networkMessageId = netMessageService.RegisterClientMessageHandler<CrossingSpawnDistanceNetMessage>(NetMessageType.PI_SPAWNDISTANCE, OnDistanceChanged);
        }
        
        public void OnClickDistanceObstacleButton(float obstacleDistance)
        {
            if (ObjectUtil.IsNotNull(obstacleDistance))
            {
                // Only 100, 30 and 50 change the highlight; any other distance leaves the buttons
                // as they are. Each branch turns one button on and the other two off, so 30
                // highlights only the immediate button.
                if (MathUtils.AreEquals(obstacleDistance, 100))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, true);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, false);
                }
                else if (MathUtils.AreEquals(obstacleDistance, 30))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, true);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, false);
                }
                else if (MathUtils.AreEquals(obstacleDistance, 50))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, true);
                }
            }
        }

        private void OnDistanceChanged(BaseNetMessage netMsg)
        {
            // The handler is registered for this message type, and the received distance then
            // follows the same path as a button click.
            var dispatchedMessage = netMsg as CrossingSpawnDistanceNetMessage;
            OnClickDistanceObstacleButton(dispatchedMessage.distance);
        }

        public override void ShowComponent(object screenData)
        {
        }
        
        /// <summary>
        /// The cast descriptor is stored before the initial call to
        /// OnClickDistanceObstacleButton(50), which reads the buttons from it and starts with the
        /// difficult button highlighted.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
           distanceObstaclesDescriptor = (HDES_PI_DistanceObstacles)descriptor;

           OnClickDistanceObstacleButton(50);
        }

        private void OnDestroy()
        {
            // This uses the ID saved in Init, so messages stop reaching a destroyed component.
            netMessageService.UnRegisterClientMessageHandler(networkMessageId);
        }

    }
}
