/*
 * A pivot component holds an id and a list of per-type entries, and its lookups scan that list in
 * order and stop at the first entry whose type matches. Each entry stores an active flag and
 * position and rotation offsets. It hands out its VR offsets only when its override flag is set
 * and an XR device is present whose model name mentions OpenVR or Vive. An extension method maps
 * each pivot type to the camera state of the same name. Two serializable classes pair a pivot type
 * with camera behaviour or camera setting overrides.
 */
using System.Collections.Generic;
using Rewired;
using Sirenix.OdinInspector;
using Crosstales.FB.Util;
using UnityEngine;
using System.Linq;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
#region Class PIVOT_OVERRIDES

    public class Pivot : MonoBehaviour
    {
        [SerializeField] private string id;

        public string Id { get => id; set => id = value; }

        #region class methods

        /// <summary>
        /// Returns the flag of the first entry with this type, so a later duplicate is ignored; a
        /// missing type gives false, the same as an inactive one.
        /// </summary>
        public bool IsPivotTypeActive(PIVOT_TYPE ptype)
        {
            for (int i = 0; i < Pivots.Count; i++)
            {
                if (Pivots[i].pivotType == ptype)
                    return Pivots[i].IsActive;
            }

            return false;
        }

        /// <summary>
        /// Gives null when no entry has the type, so callers must check the result before using it.
        /// </summary>
        public PivotTypeIsUsed GetPivotTypeInfo(PIVOT_TYPE ptype)
        {
            for (int i = 0; i < Pivots.Count; i++)
            {
                if (Pivots[i].pivotType == ptype)
                    return Pivots[i];
            }

            return null;
        }

        public override string ToString()
        {
            return $"[Pivot: id={id}, Pivots={Pivots}]";
        }

        #endregion

        /// <summary>
        /// Hidden in the Inspector, but as a public field Unity still serializes it; both lookups
        /// above read it in list order.
        /// </summary>
        [HideInInspector]
        public List<PivotTypeIsUsed> Pivots = new List<PivotTypeIsUsed>();
    }


    /// <summary>
    /// This class maps each pivot type with its associated camera state.
    /// </summary>
    public static class PivotTypeExtensions
    {
        public static TCameraState Convert(this PIVOT_TYPE pivot)
        {
            // DRIVING is the result for any type not listed in the switch.
            var type = TCameraState.DRIVING;
            switch (pivot)
            {
                case PIVOT_TYPE.CINEMATIC:
                    type = TCameraState.CINEMATIC;
                    break;
                case PIVOT_TYPE.DRIVING:
                    type = TCameraState.DRIVING;
                    break;
                case PIVOT_TYPE.EXTERNAL:
                    type = TCameraState.EXTERNAL;
                    break;
                case PIVOT_TYPE.SCENE:
                    type = TCameraState.SCENE;
                    break;
                case PIVOT_TYPE.TRAFFIC:
                    type = TCameraState.TRAFFIC;
                    break;
            }

            return type;
        }
    }

    /// <summary>
    /// This class defines the Pivot type, and whether it is active for this pivot or not.
    /// </summary>
    [System.Serializable]
    public partial class PivotTypeIsUsed
    {
        public PIVOT_TYPE pivotType = PIVOT_TYPE.DRIVING;

        public bool IsActive = false;

        public bool OverrideVr = false;

        public UnityEngine.Vector3 PositionOffset
        {
            get
            {
                // For example, with OverrideVr true and a device model such as "HTC Vive", this
                // returns positionOffsetVR; with OverrideVr false it always returns
                // positionOffset.
                return ShouldOverride() ? positionOffsetVR : positionOffset;
            }
        }

        public UnityEngine.Vector3 RotationOffset
        {
            get {
                return ShouldOverride() ? rotationOffsetVR : rotationOffset;
            }
        }

        private bool ShouldOverride()
        {
            // Both model checks are done on a lowercased name, so "OpenVR" and "VIVE" match too;
            // the device model is only read after OverrideVr and device presence hold.
            return  OverrideVr && UnityEngine.XR.XRDevice.isPresent &&
                   (UnityEngine.XR.XRDevice.model.ToLower().Contains("openvr")
                    || UnityEngine.XR.XRDevice.model.ToLower().Contains("vive"));
        }

        #region class methods

        public PivotTypeIsUsed(PIVOT_TYPE pType, bool active)
        {
            pivotType = pType;
            IsActive = active;
        }

        public override string ToString()
        {
            // Prints the non-VR offset fields, whatever PositionOffset and RotationOffset would
            // return right now.
            return $"[PivotTypeIsUsed: pivotType={pivotType}, IsActive={IsActive}, PositionOffset={positionOffset}, RotationOffset={rotationOffset}]";
        }

        #endregion
    }

    [System.Serializable]
    public class OverridePivotInPIType
    {
        public CAMERA_BEHAVIOUR OverrideCameraBehaviour;
        public BEHAVIOUR_TARGET BehaviourTarget;

        public LogicCameraSetting OverridePICameraSetting;
        public LogicCameraSetting OverridePOCameraSetting;

        /// <summary>
        /// The pivot type.
        /// </summary>
        public PIVOT_TYPE pivotType = PIVOT_TYPE.DRIVING;

        public OverridePivotInPIType(PIVOT_TYPE pivotType)
        {
           this.pivotType = pivotType;
        }
    }
    

    [System.Serializable]
    public class OverrideBehaviourType
    {
        /// <summary>
        /// The pivot type.
        /// </summary>
        public PIVOT_TYPE PivotType;
        public CAMERA_BEHAVIOUR OverrideCameraBehaviour;
        public CAMERA_BEHAVIOUR OverrideCameraBehaviourVR;

        public OverrideBehaviourType(PIVOT_TYPE pivotType)
        {
            this.PivotType = pivotType;
        }
    }

    #endregion Class PIVOT_OVERRIDES
}
