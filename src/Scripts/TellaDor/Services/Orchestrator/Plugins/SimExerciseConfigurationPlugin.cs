/*
 * Gets the configuration from what the context already holds instead of requesting it. It
 * validates the parameters and then fails the step when there is no configuration.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins {
  public class SimExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin {
    [Inject]
    private IContextService context;

    public IExerciseConfiguration ExerciseConfiguration { get; private set; }
    public Dictionary<string, string> ExerciseParams { get; private set; }

    public override void Initialize(IHUDMessage progressMessage) {
      base.Initialize(progressMessage);
      this.ExerciseConfiguration = context.CurrentExerciseConfiguration;
      ExerciseParams = context.OriginalExerciseParameteres;
      // Validation runs before the null check, so the parameters are validated even when the step
      // then fails.
      context.ValidateParameters(ExerciseParams);
      if(ObjectUtil.IsNull(this.ExerciseConfiguration)) {
        // A null configuration ends the step with CONFIGURATION_FILE_CORRUPTED, and Initialized is
        // not reported.
        this.Failed((int)ErrorSubType.CONFIGURATION_FILE_CORRUPTED, "Configuration is Null");
      }else Initialized();
    }
    
    public override void Dispose() {
      this.ExerciseConfiguration = null;
      ExerciseParams = null;
      Disposed();
    }

  }
}
