/*
 * Wraps RemoteFileManager for the rest of the program. At startup it rebuilds the local replay
 * index and then reports itself ready. For remote hosts, each call runs under a Windows logon
 * impersonation on the share path. A downloaded replay's file paths are stored in the context so
 * replay mode can load them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using SimpleImpersonation;
using TellaDor.Configuration;

namespace TellaDor.Services.RemoteFile {
  public class RemoteFileService : IRemoteFileService {
    [Inject]
    private RemoteFileManager remoteFile;
    [Inject]
    private IContextService context;
    [Inject]
    private IConfiguration configuration;

    public string ServiceName { get; private set; }
    public bool IsServiceReady { get; private set; }
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public void GlobalInitialization() {
      // On a PI product model, earlier downloads are deleted before the local index is
      // force-rewritten.
      if(configuration.ProductModel.IsPI)
        remoteFile.DeleteAllDownloads();
      remoteFile.WriteLocalFolderInfo(OnLocalFolderOverWritten, true);
    }

    public void ReloadRemoteFolderInfo(string ip, Action onInfoReloaded) {
      // The impersonation is disposed only in the completion callback, because the index is
      // written by a coroutine over later frames. A using block would end it before the writing
      // finished.
      IDisposable impersonation = Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), "ReplayShareUser", "", LogonType.NewCredentials);
      remoteFile.WriteRemoteFolderInfo(ip, () => {
        impersonation.Dispose();
        if (onInfoReloaded != null)
          onInfoReloaded();
      }, true);
    }

    public List<SessionInfo> GetAllRemoteReplays(string ip) {
      using (Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), "ReplayShareUser", "", LogonType.NewCredentials)) {
        return remoteFile.GetRemoteFolderInfo(ip);
      }
    }

    public RemoteFileDownloadPaths DownloadRemoteReplay(string ip, string sid) {
      using (Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), "ReplayShareUser", "", LogonType.NewCredentials)) {
        RemoteFileDownloadPaths paths = remoteFile.DownloadRemoteReplayFile(ip, sid);
        context.SetVariableValue(ContextParamKeys.PARAM_REPLAY_FILE, paths.ReplayPath); // what Replay mode plays (ReplayExerciseConfigurationPlugin, ReplayTelemetryService)
        // The telemetry path is stored the same way, under PARAM_TELEMETRY_FILE.
        context.SetVariableValue(ContextParamKeys.PARAM_TELEMETRY_FILE, paths.TelemetryPath);
        return paths;
      }
    }

    void OnLocalFolderOverWritten() {
      // IsServiceReady becomes true only after the forced local index write has completed.
      this.IsServiceReady = true;
      OnServiceReady(this);
    }
  }
}
