/*
 * Drives the ITransfer component from buttons each Update. It sets the transfer case state from
 * two buttons, locks the differential while its button is held, and calls SetChains on each press
 * of the chains button.
 */
using System;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class Pickup4x4Input : VehicleComponentInput<ITransfer>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int trans1 = 264;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int trans2 = 265;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int rdlock = 67;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int rotaryLights = 248;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int chains = 266;
        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
        }

        public override void Update()
        {
            component.SetTransferInput(GetTransferStatus());

            // The lock follows the button: held means locked and released means unlocked.
            component.SetDifferentialBlock(inputService.GetButton(rdlock));

            // GetButtonDown fires once per press, so holding the chains button calls SetChains
            // only once.
            if (inputService.GetButtonDown(chains))
            {
                SetChains();
            }

        }

        /// <summary>
        /// Sets exactly one of the TwoH, FourH and FourL flags and returns the matching state. If
        /// trans1 is held the result is FourH whatever trans2 reads. Otherwise trans2 held gives
        /// FourL, and neither held gives TwoH.
        /// </summary>
        protected TransferState GetTransferStatus()
        {
            bool highGear = inputService.GetButton(trans1);
            bool fourthWD = inputService.GetButton(trans2);

            if (!highGear)
            {
                if (!fourthWD)
                {
                    component.SetTwoH(true);
                    component.SetFourH(false);
                    component.SetFourL(false);
                    return TransferState.TwoH;
                }
                else
                {
                    component.SetTwoH(false);
                    component.SetFourH(false);
                    component.SetFourL(true);
                    return TransferState.FourL;
                }
            }

            component.SetTwoH(false);
            component.SetFourH(true);
            component.SetFourL(false);
            return TransferState.FourH;
        }

        private void SetChains()
        {
            component.SetChains();
        }
    }
}
