using System;
using System.Collections.Generic;
using UnityEngine;

// The project's IPassengerAnimationController: the public surface of PassengerAnimationController, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IPassengerAnimationController
    {
        event Action<PassengerAnimationController.PassengerParameter, bool> OnBoolParameterChanged;
        event Action<PassengerAnimationController.PassengerParameter, float> OnFloatParameterChanged;
        void Setup(PassengerDescriptor descriptor, PassengerType type);
        void Init();
        void SetBool(PassengerAnimationController.PassengerParameter param, bool value);
        void SetFloat(PassengerAnimationController.PassengerParameter param, float value);
        void SetInteger(PassengerAnimationController.PassengerParameter param, int value);
        void Set(Pose pose);
        void SetLastPose();
        void SitDown();
        void StandUp();
        void Halt();
        void StopHalt();
        void Grab();
        void DelayedHalt();
        void SetHandicapped();
        void Rebind();
        int GetFullHash();
        void PlayInFixedTime(int stateNameHash, float fixedTime);
        void SetEnable(bool isEnable);
    }
}
