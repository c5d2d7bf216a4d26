/*
 * Sends a PI event network message with the descriptor's action id when its selectable is used,
 * raising OnClickPIButton just before. With no pressed time, a pointer click sends at once. With a
 * positive pressed time on a Toggle, each value change sends immediately unless
 * ActivateToggleForTime suppressed it. Turning the toggle on also schedules a second send after
 * pressedTime seconds, and turning it off cancels that send.
 */
using DG.Tweening;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using TellaDor.HUD;

namespace TellaDor.HUD
{
    public class HCOM_PI_Value : AbstractHComponent, IPointerClickHandler
    {
        [Inject]
        private INetworkMessageService netService;
        private HDES_PI_Value piDescriptor;
        private bool scheduledMessage;
        private bool _sendNetMessage = true;

        private Selectable selectable;

        public event Action<Selectable> OnClickPIButton;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            piDescriptor = descriptor as HDES_PI_Value;
            selectable = GetComponent<Selectable>();
            if (selectable is Toggle && piDescriptor.pressedTime > 0)
                ((Toggle)selectable).onValueChanged.AddListener((a) => {
                    ToggleValueChanged();
                });            
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Components with a positive pressed time send through the toggle listener instead, so
            // clicks are ignored here.
            if (piDescriptor.pressedTime <= 0)
                SendNetMessage();
        }

        private void ToggleValueChanged()
        {
            if (_sendNetMessage)
                SendNetMessage();
            else
                _sendNetMessage = true;

            if (((Toggle)selectable).isOn)      
            {
                scheduledMessage = true;
                Invoke("SendNetMessage", piDescriptor.pressedTime);
            }
            else
                CancelScheduledMessage();
        }

        public void CancelScheduledMessage()
        {
            if (scheduledMessage)
            {
                CancelInvoke("SendNetMessage");
                scheduledMessage = false;
            }
        }

        private void SendNetMessage()
        {
            OnClickPIButton?.Invoke(GetComponent<Selectable>());
            netService.ClientSendMessageToServer((NetMessageType)Messages.PIEVENT, new PIEventNetMessage(piDescriptor.actionId));
            CancelScheduledMessage();
        }

        public void ActivateToggleForTime()
        {
            // Suppresses only the next immediate send; ToggleValueChanged resets the flag but
            // still schedules the timed send if the toggle turns on.
            _sendNetMessage = false;
        }

        private void OnDestroy()
        {
            if (selectable is Toggle && piDescriptor.pressedTime > 0)
                ((Toggle)selectable).onValueChanged.RemoveAllListeners();
        }

        public override void ShowComponent(object screenData)
        { }
    }
}
