/*
 * Holds the snow plow setup for a vehicle: a surface-cast point, one or more plow entries, an
 * extra camera and the blade animation lists. ValidateDescriptor checks these in a fixed order and
 * stops at the first gap, leaving a message in ValidateMsg. It then defers to the base vehicle
 * check. OnValidate runs the check in the editor and logs an error when it fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class SnowPlowDescriptor : BaseVehicleDescriptor
{
    public Transform surfaceCastPosition;
    public List<SnowPlowObjects> snowPlowObjects = new List<SnowPlowObjects>();
    public GameObject _additionalCamera;
    public SnowplowContainer snowplowContainer = new SnowplowContainer();

    public override bool ValidateDescriptor()
    {
        // A null list and an empty list give the same message.
        if (ObjectUtil.IsNull(snowPlowObjects) || !snowPlowObjects.Any())
        {
            ValidateMsg = "SnowPlows list in SnowPlows descriptor is empty. Please fill";
            return false;
        }

        foreach (var snowPlow in snowPlowObjects)
        {
            // _bones is not part of this check, so an entry without it still passes.
            if (ObjectUtil.IsNull(snowPlow._cleaners)
                || ObjectUtil.IsNull(snowPlow._particleSystem)
                || ObjectUtil.IsNull(snowPlow._floatingModeCollider)
                || ObjectUtil.IsNull(snowPlow._normalModeCollider))
            {
                ValidateMsg = "SnowPlow Objects in SnowPlows descriptor are empty. Please fill";
                return false;
            }
        }

        // Only the left-rotation and lift lists have to be non-empty; RotateRightBladeContainer is
        // not checked.
        if (ObjectUtil.IsNull(snowplowContainer.RotateLeftBladeContainer) || !snowplowContainer.RotateLeftBladeContainer.Any()
            || ObjectUtil.IsNull(snowplowContainer.LiftBladeContainer) || !snowplowContainer.LiftBladeContainer.Any())
        {
            ValidateMsg = "There is no blades attached to Snowplow Containe Descriptor. Please fill";
            return false;
        }

        if (ObjectUtil.IsNull(surfaceCastPosition))
        {
            ValidateMsg = "There is no surfere cast position attached to Snowplow Descriptor. Please fill";
            return false;
        }

        // A missing camera only sets the message and does not return, so the result still comes
        // from the base check.
        if (ObjectUtil.IsNull(_additionalCamera))
        {
            ValidateMsg = "There is no additional Camera attached to Snowplow Descriptor. Please fill";
        }

        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("SnowPlow Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }

    #region Struct

    /// <summary>
    /// The nested classes are Serializable so Unity can show and save these lists and entries in
    /// the inspector.
    /// </summary>
    [Serializable]
    public class SnowPlowObjects
    {
        public Transform _bones;
        public GameObject _cleaners;
        public BladeParticleSystem _particleSystem;
        public GameObject _floatingModeCollider;
        public GameObject _normalModeCollider;
    }

    [Serializable]
    public class SnowplowContainer
    {
        public List<AnimComponent> RotateLeftBladeContainer;
        public List<AnimComponent> RotateRightBladeContainer;
        public List<AnimComponent> LiftBladeContainer;
    }

    [Serializable]
    public class AnimComponent
    {
        public GameObject Component;
        public bool Invert;
        public float RotationA;
        public float RotationB;
    }

    #endregion
}
