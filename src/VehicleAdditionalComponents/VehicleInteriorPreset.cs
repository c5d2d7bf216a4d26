using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;

/// <summary>
/// Each preset represents the variable items (such as rearviews) in the vehicle interior view.
/// Only one preset is the actual one and its contents is showed, the others are hidden.
/// The showed items correspons to the current vehicle and the current camera state.
/// </summary>
[System.Serializable]
public partial class VehicleInteriorPreset : ScriptableObject
{
    /// <summary>
    /// Identifier of the current vehicle associated to the preset.
    /// Only one preset per vehicle is allowed.
    /// </summary>
    [ConstPopup(typeof(VehicleDatabase.MotorVehicleId))]
    [SerializeField]
    public int id;

    /// <summary>
    /// Current camera state.
    /// Preset is associated to a camera state (and a vehicle) and the presets is applied only if the
    /// current state is the same that the one configured in this field.
    /// </summary>
    [SerializeField]
    public TCameraState cameraState;

    public VehicleInteriorPreset()
    {
        itemsStatus = new List<InteriorData>();
    }
}
