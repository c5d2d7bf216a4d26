/*
 * Fetches the exercise configuration over the network as an orchestrator plugin step. If the
 * client is already connected the request goes out at once; otherwise it waits for the
 * client-connected event and unsubscribes when that event fires. When the reply arrives, the
 * configuration and parameters are stored. The template is then replaced by the matching entry
 * from the global template database, and the vehicle type is copied into the context. Only after
 * all that does the plugin report Initialized. Dispose clears both stored values.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins {
  public class NetExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin {
    [Inject]
    private IContextService context;
    [Inject]
    private INetworkService netService;
    [Inject]
    private INetworkMessageService networkMessageService;

    public IExerciseConfiguration ExerciseConfiguration { get; private set; }
    public Dictionary<string, string> ExerciseParams { get; private set; }

    public override void Initialize(IHUDMessage progressMessage) {
      base.Initialize(progressMessage);
      if (netService.IsConnected())
        RequestExerciseConfiguration(null);
      else
        netService.OnClientConnected += RequestExerciseConfiguration;
    }

    /// <summary>
    /// A null connection means the call came straight from Initialize, so there is no subscription
    /// to undo. A non-null one means the event fired, and unsubscribing keeps a later reconnect
    /// from requesting again.
    /// </summary>
    private void RequestExerciseConfiguration(NetworkConnection conn) {
      if (conn.IsNotNull())
        netService.OnClientConnected -= RequestExerciseConfiguration;

      networkMessageService.RequestExerciseConfiguration(new ExerciseDataReceived(OnConfigurationReceived));
    }

    private void OnConfigurationReceived(IExerciseConfiguration exerciseConfiguration,
      Dictionary<string, string> exerciseParams) {
      // Initialized is reported only after saving, so later steps see the configuration and the
      // context variable already set.
      SaveConfiguration(exerciseConfiguration, exerciseParams);
      Initialized();
    }

    private void SaveConfiguration(IExerciseConfiguration exerciseConfiguration,
      Dictionary<string, string> exerciseParams) {
      this.ExerciseConfiguration = exerciseConfiguration;
      ExerciseParams = exerciseParams;

      // A template whose Id is in the database is replaced by the database instance. A missing
      // configuration, template or Id falls back to the database's first entry instead.
      if (ExerciseExists(exerciseConfiguration))
        this.ExerciseConfiguration.ExerciseTemplate =
          globalConfiguration.ExerciseTemplatesDB[exerciseConfiguration.ExerciseTemplate.Id];
      else
      exerciseConfiguration.ExerciseTemplate = globalConfiguration.ExerciseTemplatesDB.First().Value;

      // ExerciseParams must contain VEHICLE_TYPE, or the dictionary indexer throws
      // KeyNotFoundException.
      context.SetVariableValue("VEHICLE_TYPE_SIM", ExerciseParams["VEHICLE_TYPE"]);
      context.ValidateParameters(ExerciseParams);
    }

    private bool ExerciseExists(IExerciseConfiguration exerciseConfiguration) {
      return exerciseConfiguration != null &&
             exerciseConfiguration.ExerciseTemplate != null &&
             globalConfiguration.ExerciseTemplatesDB.ContainsKey(exerciseConfiguration.ExerciseTemplate.Id);
    }

    public override void Dispose() {
      this.ExerciseConfiguration = null;
      ExerciseParams = null;
      Disposed();
    }
  }
}
