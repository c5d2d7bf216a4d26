/*
 * Loads the exercise configuration and parameters from a replay file whose path is read from the
 * context under PARAM_REPLAY_FILE. The parameters are validated before Initialized is raised. Any
 * problem with the file is reported through Failed and then thrown as FileNotFoundException, so
 * Initialized is never reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.HUD;
using TellaDor.Services.Replay;

namespace TellaDor.Services.Orchestrator.Plugins {
  public class ReplayExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin {
    [Zenject.Inject]
    private IContextService context;
    [Zenject.Inject]
    private ReplayFileManager replayFile;

    public IExerciseConfiguration ExerciseConfiguration { get; private set; }
    public Dictionary<string, string> ExerciseParams { get; private set; }

    public override void Initialize(IHUDMessage progressMessage) {
      base.Initialize(progressMessage);
      DeserializeExercise();
      context.ValidateParameters(ExerciseParams);
      Initialized();
    }

    private string ReplayFileName() {
      string fileName = null;
      try {
        // If the context lookup throws, fileName stays null. File.Exists(null) returns false, so a
        // second not-found failure is reported and the exception is thrown.
        fileName = context.GetVariableValue<string>(ContextParamKeys.PARAM_REPLAY_FILE);
      }
      catch (Exception e) {
        LogError(e.Message);
        this.Failed((int) ErrorSubType.REPLAY_FILE_PATH_NOT_DEFINED, e.Message);
      }
      if (!File.Exists(fileName)) {
        this.Failed((int) ErrorSubType.REPLAY_FILE_NOT_FOUND, String.Format("File [{0}] not found", fileName));
        throw new FileNotFoundException(String.Format("File [{0}] not found", fileName));
      }

      return fileName;
    }

    private void DeserializeExercise() {
      // This instance is replaced by the out argument of the read call.
      ReplayExercise exercise = new ReplayExercise();
      string fileName = this.ReplayFileName();
      // A false result from the reader is treated the same as a missing file.
      if (!replayFile.ReadExerciseConfigurationAndKeepOpen(fileName, out exercise)) {
        this.Failed((int)ErrorSubType.REPLAY_FILE_NOT_FOUND, string.Format("File [{0}] not found", fileName));
        throw new FileNotFoundException(String.Format("File [{0}] not found", fileName));
      }
      
      this.ExerciseConfiguration = exercise.exerciseConfiguration;
      ExerciseParams = exercise.ExerciseParams;
    }
    
    public override void Dispose() {
      Disposed();
    }
  }
}
