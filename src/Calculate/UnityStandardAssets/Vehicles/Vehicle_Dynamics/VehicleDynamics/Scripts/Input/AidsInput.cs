using TellaDor.Services;
using TellaDor.ViewModels;
using Zenject;
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    [Serializable]
    /// <inheritdoc />
    /// <summary>
    /// Handles any input from the ABS rewired button and all input from the AIDS interface, 
    /// making the necessary calls so that every input module is aware.
    /// </summary>
    public class AidsInput : BaseInputModule
    {   
        private IAids aids;

        [Inject]
        private IVehicleService vehicleService;

        [ActionIdProperty(typeof(RewiredActions))]
        public int abs = 64;
        [ActionIdProperty(typeof(RewiredActions))]
        public int differentialLock = 67;
        [ActionIdProperty(typeof(RewiredActions))]
        public int esp = 66;
        [ActionIdProperty(typeof(RewiredActions))]
        public int asr = 65;
        public bool overrideWithFirstInput = true;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            aids = v.GetInteriorComponent<IAids>();
            // Each aid subscribes one handler to both press and release, so the handler reads the
            // current button state instead of relying on the event type. Dispose must remove the
            // same pairs.
            inputService.SubscribeButtonPressed(AbsPressed, abs);
            inputService.SubscribeButtonReleased(AbsPressed, abs);

            inputService.SubscribeButtonPressed(DifferentialLockPressed, differentialLock);
            inputService.SubscribeButtonReleased(DifferentialLockPressed, differentialLock);

            inputService.SubscribeButtonPressed(EspPressed, esp);
            inputService.SubscribeButtonReleased(EspPressed, esp);
            
            inputService.SubscribeButtonPressed(AsrPressed, asr);
            inputService.SubscribeButtonReleased(AsrPressed, asr);

            vehicleService.SubscribeVehicleReady(OverrideWithFirstInput);
        }

        /// <summary>
        /// Runs once the vehicle service is ready, or at once if it already is. It applies the held
        /// state of the buttons at start. ESP is not set here and keeps its state until its first
        /// press or release.
        /// </summary>
        private void OverrideWithFirstInput()
        {
            if(CheckIfOverrideWithFirstInput())
            {
                // ABS and ASR are inverted as in their handlers, so a held button turns the aid
                // off.
                aids.SetAbsActive(!inputService.GetButton(abs));
                aids.SetAsrActive(!inputService.GetButton(asr));
                aids.SetDifferentialLockActive(inputService.GetButton(differentialLock));
            }
        }

        private bool CheckIfOverrideWithFirstInput()
        {
            return overrideWithFirstInput;
        }

        private void AbsPressed(InputEventData obj)
        {
            bool input = !inputService.GetButton(abs);
            aids.SetAbsActive(input); //The bool negation is since Rewired polarizes the Pressing -> this.abs as true to simulate the real electronics of an ABS system.
        }

        private void DifferentialLockPressed(InputEventData obj)
        {
            bool input = inputService.GetButton(differentialLock);
            aids.SetDifferentialLockActive(input);
        }

        private void EspPressed(InputEventData obj)
        {
            bool input = inputService.GetButton(esp);
            aids.SetEspActive(input);
        }

        private void AsrPressed(InputEventData obj)
        {
            bool input = !inputService.GetButton(asr);
            aids.SetAsrActive(input); //The bool negation is since Rewired polarizes the Pressing -> this.asr as true to simulate the real electronics of an ASR system.
        }
        public override void Dispose()
        {
            // Without an input service nothing was subscribed, so a Dispose before Init does
            // nothing.
            if (inputService == null) return;
            inputService.UnsubscribeButtonPressed(AbsPressed, abs);
            inputService.UnsubscribeButtonReleased(AbsPressed, abs);

            inputService.UnsubscribeButtonPressed(DifferentialLockPressed, differentialLock);
            inputService.UnsubscribeButtonReleased(DifferentialLockPressed, differentialLock);

            inputService.UnsubscribeButtonPressed(EspPressed, esp);
            inputService.UnsubscribeButtonReleased(EspPressed, esp);
            
            inputService.UnsubscribeButtonPressed(AsrPressed, asr);
            inputService.UnsubscribeButtonReleased(AsrPressed, asr);
        }
    }
}
