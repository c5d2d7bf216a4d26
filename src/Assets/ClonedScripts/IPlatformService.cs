using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

// The project's IPlatformService: the public surface of PlatformService, which implements it.
public interface IPlatformService
{
    void StartPlatform(Action<bool> startedAction);
    bool IsPlatfomInitialized();
    void StopPlatform();
    void ToInitialPosition();
    void UpdatePitch(float roll, float pitch);
    void UpdateAcceleration(float x, float y, float z);
    void UpdateAcceleration(Vector3 acceleration);
    Vector3 GetCurrentAcceleration();
    void PlayRumble(RumbleType type, float intensity);
    void StopRumble();
}
