using SimpleImpersonation;
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

using TellaDor.Services.RemoteFile;
// The project's IRemoteFileService: the public surface of RemoteFileService, which implements it, plus IGlobalService.
namespace TellaDor.Services
{
    public interface IRemoteFileService : IGlobalService
    {
        void ReloadRemoteFolderInfo(string ip, Action onInfoReloaded);
        List<SessionInfo> GetAllRemoteReplays(string ip);
        RemoteFileDownloadPaths DownloadRemoteReplay(string ip, string sid);
    }
}
