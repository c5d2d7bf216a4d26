using System;
using UnityEngine;
using Zenject;

// The project's IPassengersFlow: the public surface of PassengersFlow, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IPassengersFlow
    {
        event Action OnStartFlow;
        event Action OnFinishFlow;
        event Action<PassengerType> OnBoardingStart;
        event Action<PassengerType> OnBoardingCompleted;
        event Action<PassengerType> OnUnboardingStart;
        event Action<PassengerType> OnUnboardingCompleted;
        void Init();
        void PrepareToFlow();
        void UnboardCommon();
        void UnboardHandicapped();
        void Unboard(PassengerType passengerType);
        void Unboard();
        void Board();
        void BoardCommon();
        void BoardHandicapped();
        void Board(PassengerType passengerType);
        bool UnboardCompleted();
        bool UnboardCommonCompleted();
        bool UnboardHandicappedCompleted();
        bool UnboardCompleted(PassengerType passengerType);
        void ForceFlow();
        void ForceStart();
        void ForceCompleteTransfer();
        bool AnyStopRequest();
        void NotifyStartFlow();
        void NotifyFinishFlow();
        void Finish();
    }
}
