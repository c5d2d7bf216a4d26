/*
 * Once per fixed physics step, passes the configured Rewired action id and input slot id to the
 * base module's SetAxisValue; it keeps no other state between steps.
 */
using TellaDor.ViewModels;
using VehiclePhysics;
using Rewired;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [Serializable]
    /// <inheritdoc />
    /// <summary>
    /// Handles certain precomputed input from Rewired's axis
    /// </summary>
    public class AxisInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int inputActionId;
        [ConstPopup(typeof(InputData))]
        public int axisId;
        
        public override void FixedUpdate()
        {
            SetAxisValue(inputActionId, axisId);
        }
    }
}
