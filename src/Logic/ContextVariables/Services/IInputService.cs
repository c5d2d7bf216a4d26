using System;

// The project's input contract (RewiredInputSystem and the filters that decorate it): buttons and axes by action id,
// timed presses, and press/release/axis subscriptions.
namespace TellaDor.Services
{
    public interface IInputService : IGlobalService
    {
        bool GetAnyButton();
        bool GetButton(int actionButton);
        bool GetButtonUp(int actionButton);
        bool GetButtonDown(int actionButton);
        float GetButtonTimePressed(int actionButton);
        bool GetButtonTimedPressUp(int actionId, float time, float maxTime);
        bool GetButtonTimedPressDown(int actionId, float pressedTime);
        bool GetButtonTimedPress(int actionId, float pressedTime);
        float GetAxis(int actionAxisName);

        void SubscribeAxis(Action<InputEventData> callback, int actionId);
        void SubscribeButtonPressed(Action<InputEventData> callback, int actionId);
        void SubscribeButtonReleased(Action<InputEventData> callback, int actionId);
        void UnsubscribeAxis(Action<InputEventData> callback, int actionId);
        void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId);
        void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId);

        int[] GetActionAxis();
        int[] GetActionButtons();
        string[] GetEventsInfo();
    }
}
