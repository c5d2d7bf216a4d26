/*
 * Holds a vehicle's wiper object pairs together with an animator controller and an animator.
 * Validation fails when the wiper list is null or empty, and otherwise defers to the base checks.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class WiperDescriptor : BaseVehicleDescriptor
{
    #region Serializable
    public List<Wiper> wipers = new List<Wiper>();
    
    /// <summary>
    /// Neither animator reference is checked by ValidateDescriptor.
    /// </summary>
    public RuntimeAnimatorController animatorController;

    public Animator WiperAnimator;
    #endregion
    #region Protected Methods
    public override bool ValidateDescriptor()
    {
        // ReSharper disable once ComplexConditionExpression
        if(ObjectUtil.IsNull(wipers) || !wipers.Any())
        {
            ValidateMsg = "There is no wipers attached to Wiper Descriptor. Please fill";
            return false;
        }

        return base.ValidateDescriptor();
    }
    #endregion
    #region Descriptor Clases
    [System.Serializable]
    public class Wiper
    {
        // ReSharper disable BadParameterName
        public GameObject wiper;
        public GameObject wiperDummy;
        // ReSharper restore BadParameterName
    }
    #endregion
}
