/*
 * A debug component that flips its shouldShow flag each time the input service reports button id
 * 105 as pressed. It also has helpers that draw one GUILayout box label per network handler,
 * showing the message type, an id and the callback's method name.
 */
using UnityEngine;
using Zenject;
using UnityEngine.Networking;
using TellaDor.Services.Network.Messages;

namespace TellaDor.Services {
    public class DebugNetMessageService : MonoBehaviour {
        [Inject]
        private IInputService inputService;

        [SerializeField]
        private bool shouldShow = false;

        NetworkMessageService messageService;

        Vector2 serverPosition;
        Vector2 clientPosition;

        [Inject]
        private void Init() {
            // Reads the NetworkMessageService from the same GameObject; GetComponent returns null
            // if there is none.
            messageService = GetComponent<NetworkMessageService>();

            // Until the input service is ready, subscription waits for its ready event; otherwise
            // Subscribe runs now with null, meaning there is no event handler to detach.
            if (!inputService.IsServiceReady) {
                inputService.OnServiceReady += Subscribe;
            } else Subscribe(null);
        }

        private void Subscribe(IService service) {
            // A non-null service means the ready event made this call, so the handler detaches
            // itself and a later ready event cannot add a second button subscription.
            if (ObjectUtil.IsNotNull(service))
                inputService.OnServiceReady -= Subscribe;

            inputService.SubscribeButtonPressed(ShouldShow, 105);
        }

        private void ShouldShow(InputEventData inputEventData) {
            shouldShow = !shouldShow;
        }

        private void PrintServerDelegate(NetworkMessageDelegate serverHandler, NetMessageType type) {
            GUILayout.Label("[" + type + "] " + serverHandler.Method.Name, GUI.skin.box);
        }

        private void PrintHandler(RegisteredHandler handler, NetMessageType type) {
            GUILayout.Label("[" + type + "] " + handler.MessageId + ". " + handler.Callback.Method.Name, GUI.skin.box);
        }
    }
}
