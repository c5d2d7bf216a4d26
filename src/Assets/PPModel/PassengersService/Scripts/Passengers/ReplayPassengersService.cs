/*
 * Prepares recorded passengers for replay. InitializeInScene finds every
 * PassengerAnimationController in the scene, calls Init on each, and only then marks the service
 * ready and raises OnServiceReady; finalizing and exercise end do nothing.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class ReplayPassengersService : MonoService, IReplayPassengersService
    {
        PassengerAnimationController[] passengers;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        protected ReplayPassengersService()
        {
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            passengers = FindObjectsOfType<PassengerAnimationController>();
            foreach (PassengerAnimationController p in passengers) p.Init();

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
        }
        public void OnExerciseEndInScene()
        {
        }
    }
}
