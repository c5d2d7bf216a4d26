/*
 * Fills the passenger manager and scene-initialisation roles with members that all do nothing.
 */
using TellaDor.Services.Passengers.Managers;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class PassengerServiceDebugInput : MonoBehaviour, IPassengersServiceManager, IInitializeInScene
    {
        public void Init() { }

        public void Finish() { }

        public void SubscribeToFlow(IOrchestrator orchestrator) { }
        public void InitializeInScene() { }
    }
}
