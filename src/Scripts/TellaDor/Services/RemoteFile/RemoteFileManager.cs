/*
 * Lists, indexes and copies replay files in a per-host folder, which is either the local directory
 * or a UNC share built from an IP. WriteFolderInfoAsync reads each replay header and writes one
 * six-field line per session into an info file. GetRemoteFolderInfo later parses that file back
 * into SessionInfo objects. Downloads copy the files matching a session id into COPY_PATH, and
 * DeleteAllDownloads clears replay and telemetry copies from there. File lookups catch
 * IOException, report it on the error signal and continue with an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleImpersonation;
using TellaDor.Services.Replay;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.RemoteFile {
  public class RemoteFileManager {
    [Inject]
    private ReplayFileManager replayFile;
    [Inject]
    private ICoroutineService coroutineService;
    [Inject]
    private IGUIService guiService;
    [Inject]
    private ILocalizationService localizationService;
    [Inject]
    private ErrorGUIControlSignal _errorGuiControlSignal;

    public List<FileInfo> GetLocalReplayFiles() {
      // The local variants pass LOCAL_DIRECTORY in place of an IP, which GetDirectoryPath treats
      // as a local path.
      return GetRemoteReplayFiles(RemoteFileConstants.LOCAL_DIRECTORY);
    }

    public List<FileInfo> GetRemoteReplayFiles(string ip) {
      return GetFiles(GetDirectoryInfo(ip), RemoteFileConstants.REPLAY_FILE_BASE);
    }

    public RemoteFileDownloadPaths DownloadLocalReplayFile(string sid) {
      return DownloadRemoteReplayFile(RemoteFileConstants.LOCAL_DIRECTORY, sid);
    }

    public RemoteFileDownloadPaths DownloadRemoteReplayFile(string ip, string sid) {
      var paths = new RemoteFileDownloadPaths();
      var infos = GetFiles(GetDirectoryInfo(ip), sid);
      foreach (var info in infos) {
        var file = RemoteFileConstants.COPY_PATH + info.Name;
        // Existing copies are kept rather than overwritten, but their paths are still added to the
        // result.
        if (!File.Exists(file))
          info.CopyTo(file);
        paths.AddPath(file);
      }

      return paths;
    }
    
    public void DeleteAllDownloads() {
       
      DirectoryInfo info = new DirectoryInfo(RemoteFileConstants.COPY_PATH);
      // Only files in the copy folder whose names contain the replay or telemetry base are
      // deleted.
      var files = GetFiles(info, RemoteFileConstants.REPLAY_FILE_BASE);
      files.AddRange(GetFiles(info, RemoteFileConstants.TELEMETRY_FILE_BASE));
      
      foreach (var file in files)
        file.Delete();
    }

    public void WriteLocalFolderInfo(Action onRemoteFolderWritten, bool force) {
      WriteRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY, onRemoteFolderWritten, force);
    }

    public void WriteRemoteFolderInfo(string ip, Action onRemoteFolderWritten, bool force) {

      // Without force, an info file that already yields at least one session is reused and the
      // callback runs synchronously; otherwise the file is rebuilt in a coroutine.
      if (!force && GetRemoteFolderInfo(ip).Count > 0) {
        onRemoteFolderWritten.Invoke();
      }
      else coroutineService.StartCoroutine(this, WriteFolderInfoAsync(ip, onRemoteFolderWritten));
    }

    IEnumerator<float> WriteFolderInfoAsync(string ip, Action onFolderInfoWritten) {
      var files = GetRemoteReplayFiles(ip);
      // The writer stays open across the per-frame yields until every replay file has been
      // written.
      using (StreamWriter file = new StreamWriter(GetDirectoryPath(ip) + "/" + RemoteFileConstants.INFO_FILENAME)) {
        foreach (var info in files) {
          SessionInfo header = new SessionInfo();
          // Files whose header cannot be read are skipped and add no line.
          if (!replayFile.ReadHeaderAndClose(info.FullName, out header))
            continue;
          file.WriteLine(
            "{0}" + RemoteFileConstants.INFO_SEPARATOR + 
            "{1}" + RemoteFileConstants.INFO_SEPARATOR + 
            "{2}" + RemoteFileConstants.INFO_SEPARATOR +
            "{3}" + RemoteFileConstants.INFO_SEPARATOR +
            "{4}" + RemoteFileConstants.INFO_SEPARATOR +
            "{5}" , 
                GetSessionID(info.Name)   , 
                header.Date , 
                header.Hour , 
                header.StudentName,
                header.Scenery,
                header.Vehicle
          );
          // Yields a frame per file, so a large folder is indexed over several frames.
          yield return CoroutineUtils.WaitForTheNextFrame();
        }
      }
      yield return CoroutineUtils.WaitForTheNextFrame();
      // This manager's coroutines are stopped before the callback runs.
      coroutineService.StopAllCoroutines(this);
      onFolderInfoWritten.Invoke();
    }

    public List<SessionInfo> GetLocalFolderInfo() {
      return GetRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY);
    }

    public List<SessionInfo> GetRemoteFolderInfo(string ip) {
      var sessions = new List<SessionInfo>();
      var files = GetFiles(GetDirectoryInfo(ip), RemoteFileConstants.INFO_FILENAME);
      foreach (var info in files) {
        using (StreamReader file = new StreamReader(info.FullName)) {
          while (!file.EndOfStream) {
            // Only lines with exactly six fields are kept, matching what WriteFolderInfoAsync
            // writes. A field containing the separator adds parts, so that line is dropped.
            var session = file.ReadLine().Split(RemoteFileConstants.INFO_SEPARATOR);
            if(session.Length == 6)
              sessions.Add(new SessionInfo(session[0], session[1], session[2], session[3], session[4], session[5]));
          }
        }
      }
      return sessions;
    }

    private DirectoryInfo GetDirectoryInfo(string ip) {
      string path = GetDirectoryPath(ip);
      // Only the local folder is created when missing; a missing remote path is left to fail in
      // GetFiles.
      if (!Directory.Exists(path) && path.Contains(RemoteFileConstants.LOCAL_DIRECTORY))
        Directory.CreateDirectory(path);
      return new DirectoryInfo(path);
    }

    public string GetDirectoryPath(string ip) {
      string path = RemoteFileConstants.REPLAY_PATH.Replace(RemoteFileConstants.REPLAY_PATH_REPLACE_KEY, ip);
      // Remote hosts get a leading double backslash, so an IP becomes a UNC share path.
      if (!ip.Contains(RemoteFileConstants.LOCAL_DIRECTORY))
        path = "\\\\" + path;
      
      return path;
    }

    private List<FileInfo> GetFiles(DirectoryInfo info, string filter) {

      // The filter is wrapped in wildcards, so "1234" matches any file name containing 1234.
      filter = "*" + filter + "*";
      List<FileInfo> infos = new List<FileInfo>();
      try {
        infos = info.GetFiles(filter).ToList();
      }
      catch (IOException e) {
        _errorGuiControlSignal.Fire(e.Message);
      }

      return infos;
    }

    /// <summary>
    /// Returns the text between the first underscore and the first dot. For "Replay_1234.dat",
    /// index is 7 and length is 11 − 7 = 4, giving "1234". A name with no dot gives a negative
    /// length, and Substring throws.
    /// </summary>
    public static string GetSessionID(string name) {
          int index = name.IndexOf("_") + 1;
          int length = name.IndexOf(".") - index;
          return name.Substring(index, length);
    }
  }
}
