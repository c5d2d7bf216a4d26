using System;
using TellaDor.Services;
using Zenject;

// The project's base of the input filters (Invert, Flank, Dial, PI): an IInputService that forwards every call to
// the decorated service injected below it; filters override the calls they change and use Initialize/Tick/Dispose.
public abstract class InputServiceDecorator : IInputService, IInitializable, ITickable, IDisposable
{
    [Inject]
    protected IInputService decoratedService;

    public virtual string ServiceName { get { return GetType().ToString(); } }

    public virtual bool IsServiceReady { get { return decoratedService.IsServiceReady; } }

    public event ServiceReady OnServiceReady
    {
        add { decoratedService.OnServiceReady += value; }
        remove { decoratedService.OnServiceReady -= value; }
    }

    public event ServiceInitializationFailed OnServiceFailed
    {
        add { decoratedService.OnServiceFailed += value; }
        remove { decoratedService.OnServiceFailed -= value; }
    }

    public virtual void GlobalInitialization() { decoratedService.GlobalInitialization(); }

    public virtual void Initialize() { }

    public virtual void Tick() { }

    public virtual void Dispose() { }

    public virtual bool GetAnyButton() { return decoratedService.GetAnyButton(); }
    public virtual bool GetButton(int actionId) { return decoratedService.GetButton(actionId); }
    public virtual bool GetButtonUp(int actionId) { return decoratedService.GetButtonUp(actionId); }
    public virtual bool GetButtonDown(int actionId) { return decoratedService.GetButtonDown(actionId); }
    public virtual float GetButtonTimePressed(int actionId) { return decoratedService.GetButtonTimePressed(actionId); }
    public virtual bool GetButtonTimedPressUp(int actionId, float time, float maxTime) { return decoratedService.GetButtonTimedPressUp(actionId, time, maxTime); }
    public virtual bool GetButtonTimedPressDown(int actionId, float pressedTime) { return decoratedService.GetButtonTimedPressDown(actionId, pressedTime); }
    public virtual bool GetButtonTimedPress(int actionId, float pressedTime) { return decoratedService.GetButtonTimedPress(actionId, pressedTime); }
    public virtual float GetAxis(int actionId) { return decoratedService.GetAxis(actionId); }

    public virtual void SubscribeAxis(Action<InputEventData> callback, int actionId) { decoratedService.SubscribeAxis(callback, actionId); }
    public virtual void SubscribeButtonPressed(Action<InputEventData> callback, int actionId) { decoratedService.SubscribeButtonPressed(callback, actionId); }
    public virtual void SubscribeButtonReleased(Action<InputEventData> callback, int actionId) { decoratedService.SubscribeButtonReleased(callback, actionId); }
    public virtual void UnsubscribeAxis(Action<InputEventData> callback, int actionId) { decoratedService.UnsubscribeAxis(callback, actionId); }
    public virtual void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId) { decoratedService.UnsubscribeButtonPressed(callback, actionId); }
    public virtual void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId) { decoratedService.UnsubscribeButtonReleased(callback, actionId); }

    public virtual int[] GetActionAxis() { return decoratedService.GetActionAxis(); }
    public virtual int[] GetActionButtons() { return decoratedService.GetActionButtons(); }
    public virtual string[] GetEventsInfo() { return decoratedService.GetEventsInfo(); }
}
