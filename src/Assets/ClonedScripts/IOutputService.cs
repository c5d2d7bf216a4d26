using System;
using UnityEngine;
using Zenject;
using TellaDor.Services;

// The project's IOutputService: the public surface of OutputService, which implements it, plus IGlobalService and IDisposable (the output installer binds it as one).
namespace TellaDor.Services
{
    public interface IOutputService : IGlobalService, System.IDisposable
    {
        void StartFeelingOutput();
        void SetDefaultFeeling();
        void UpdateSelfAligningTorque(float intensity);
        void LockGearbox(bool isLocked);
        void LockSteering(bool isLocked);
        void RumbleBrakePedal(float intensity);
        void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType);
        void UpdateRoad(float friction, float rugosity);
        void SetWheelVibration(float intensity);
        void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock);
        void PlatformToInitialPosition();
        void SetPlatformAcceleration(Vector3 acceleration);
        void SetPlatformRotation(Vector3 normalizedRotation);
        void RumbleOnSmoothTerrain(float intensity);
        void RumbleOnRoughTerrain(float intensity);
        void RumbleOnStallSituation();
        void RumbleOnIgnitionSituation(float intensity);
        void StopRumbling();
        void WriteValue(BabelSignal signal, float value);
    }
}
