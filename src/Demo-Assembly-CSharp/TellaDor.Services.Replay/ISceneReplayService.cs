using TellaDor.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Registry;
using UnityEngine;
using Zenject;

using TellaDor.Services.Replay;
// The project's ISceneReplayService: the public surface of ReplaySceneService, which implements it, plus ISceneService.
public interface ISceneReplayService : ISceneService
{
    event ReplayProgress OnReplayProgress;
    event Action OnReplayPause;
    event Action OnReplayPlay;
    int CurrentReplayIndex { get; }
    SessionInfo CurrentReplayHeader { get; }
    float ReplayStep { get; }
    float CurrentReplayTime { get; }
    float LastReplayTime { get; }
    int LastReplayIndex { get; }
    bool IsPlaying { get; }
    void StartReplay(int index);
    void StartReplay(float normalizedTime);
    void SendReplayPause();
    void SendReplayPlay();
    void PauseReplay();
    void StopReplay();
    void GoToIndex(float timeNormalized);
    IEnumerator CacheReplayFile();
    List<GameObject> GraphicVehicles { get; set; }
    event Action OnGraphicVehicleReplay;
    GameObject GetReplayObjectById(int id);
    T FindReplayObjectOfType<T>() where T : UnityEngine.Object;
    float GetPercentageFromCurrentIndex();
    int TimeToIndex( float time );
    float GetRealTimeCurrentPositionSlider(float timeNormalized);
}
