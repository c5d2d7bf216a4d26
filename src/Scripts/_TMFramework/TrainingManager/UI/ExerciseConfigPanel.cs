/*
 * Concrete, serializable UnityEvent subclasses for three argument sets, so Unity can serialize
 * them and show them in the inspector.
 */
using System;
using TellaDor.Configuration;
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;

namespace TrainingManager.UI
{
    [Serializable]
    public class ExerciseParameterEvent : UnityEvent<ExerciseParamValue, bool>
    { }

    [Serializable]
    public class ToggleGroupEvent : UnityEvent<ToggleGroupController>
    { }    

    [Serializable]
    public class AdvancedConfigEvent : UnityEvent<AdvancedVehicleConfig>
    { }
}
