/*
 * Calls Start on every NetAuthorityBehaviour that Object.FindObjectsOfType finds, then reports the
 * step initialized.
 */
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services.Orchestrator.Plugins {
  public class NetInitializeThirdStepPlugin : BaseOrchestratorPlugin, INetInitializeThirdStepPlugin {
    public override void Initialize(IHUDMessage progressMessage) {
      base.Initialize(progressMessage);

      var scripts = Object.FindObjectsOfType<NetAuthorityBehaviour>();

      foreach (NetAuthorityBehaviour script in scripts) {
        script.Start();
      }
      // This runs synchronously, after every Start call has returned.
      Initialized();
    }

    public override void Dispose() {
      Disposed();
    }
  }
}
