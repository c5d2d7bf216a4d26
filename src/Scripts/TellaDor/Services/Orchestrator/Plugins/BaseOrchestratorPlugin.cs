/*
 * Base for orchestrator plugins. Each subclass does its work in Initialize and then reports back
 * through Initialized, Disposed or Failed, which raise the matching events for any subscriber.
 * Overrides must call this Initialize first, because it stores the HUD message that PrintProgress
 * reuses and loads the delay. DoDelay runs on the coroutine service: it shows a message, waits
 * that delay, then runs the given action.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Log;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins {
  public abstract class BaseOrchestratorPlugin : IOrchestratorPlugin {
    [Inject]
    protected IConfiguration globalConfiguration;
    [Inject]
    protected ICoroutineService coroutineService;
    [Inject]
    private  IGUIService guiService;

    private IExtendedLogger logger = LogManager.Instance.GetLogger();
    private IHUDMessage progressMessage;
    /// <summary>
    /// Static, so one value is shared by every plugin; each Initialize overwrites it with the
    /// configured delay.
    /// </summary>
    private static float DelayTime = 0;

    public abstract void Dispose();

    public event OrchestratorPluginEvent OnPluginInitialized;
    public event OrchestratorPluginEvent OnPluginDisposed;
    public event OrchestratorPluginErrorEvent OnPluginError;

    public virtual void Initialize(IHUDMessage progressMessage) {
      this.progressMessage = progressMessage;
      DelayTime = GetLoadDelayTime();
    }

    protected void Initialized() {
      if (OnPluginInitialized.IsNotNull())
        OnPluginInitialized(this);
    }

    protected void Disposed() {
      if (OnPluginDisposed.IsNotNull())
        OnPluginDisposed(this);
    }

    /// <summary>
    /// Every failure is shown with the ORCHESTATOR_RETRY error GUI type; only the code and reason
    /// vary. Nothing happens when no one has subscribed.
    /// </summary>
    protected void Failed(int errorCode, string reason) {
      if (OnPluginError.IsNotNull())
        OnPluginError((int) ErrorGUIType.ORCHESTATOR_RETRY, errorCode, reason);
      
    }

    protected void DoDelay(string message, Action actionAfterDelay) {
      coroutineService.StartCoroutine(this, DelayCall(message, actionAfterDelay));
    }

    private IEnumerator<float> DelayCall(string message, Action actionAfterDelay) {
      PrintProgress(message);
      yield return CoroutineUtils.WaitForSeconds(DelayTime);
      actionAfterDelay();
    }

    /// <summary>
    /// Falls back to 0 when the configuration lookup throws. The value is waited as seconds, so a
    /// setting of 2 makes DoDelay pause 2 seconds.
    /// </summary>
    protected float GetLoadDelayTime() {
      int delayTime = 0;
      try {
        delayTime = globalConfiguration.GetIntValue("Configuration_Load_Delay");
      }
      catch (Exception) {
        delayTime = 0;
      }
      return delayTime;
    }

    protected virtual string LogTag() {
      return this.GetType().ToString();
    }

    protected void Log(string message) {
      logger.Log(LogTag(), message);
    }

    protected void LogWarning(string message) {
      logger.LogWarning(LogTag(), message);
    }

    protected void LogError(string message) {
      logger.LogError(LogTag(), message);
    }

    protected void PrintProgress(string progress) {
      progressMessage.message = progress;
      guiService.ShowMessage(progressMessage);
    }
  }
}
