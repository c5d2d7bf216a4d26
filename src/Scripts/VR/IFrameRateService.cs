using System.Collections;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

// The project's IFrameRateService: the public surface of FrameRateService, which implements it, plus ISceneService.
public interface IFrameRateService : ISceneService
{
    void SubscribeCamera(Camera camera, float minFPS, float maxFPS, Renderer rearviewRenderer);
    void EnableCameras(bool enable);
}
