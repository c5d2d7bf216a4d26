/*
 * Lists a vehicle's axles, each with either one unique wheel or a left/right pair, and flattens
 * them into an array of wheel transforms. Validation needs at least one valid axle, and every
 * axle's index must equal its list position. Unity calls OnValidate in the editor, which reruns
 * validation and logs an error pinned to the GameObject on failure.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenject;


[DisallowMultipleComponent]
public class WheelsDescriptor : BaseVehicleDescriptor
{
    #region Serializable
    public List<Axle> axles = new List<Axle>();
    #endregion
    #region Public Methods
    /// <summary>
    /// Walks the axles in list order, adding one transform for a single-wheel axle and left then
    /// right for a pair. For example, axles [unique, pair] yield 3 transforms.
    /// </summary>
    public Transform[] GetAllTransformWheels()
    {
        var transformWheels = new List<Transform>();

        // ReSharper disable once LoopCanBeConvertedToQuery
        foreach (var axle in axles)
        {
            // When the unique wheel is set, the left and right wheels are ignored even if they are
            // also set.
            if (axle.uniqueWheel.IsValid())
            {
                transformWheels.Add(axle.uniqueWheel.wheel);
            }
            else
            {
                transformWheels.Add(axle.leftWheel.wheel);
                transformWheels.Add(axle.rightWheel.wheel);
            }
        }

        return transformWheels.ToArray();
    }
    #endregion
    #region Protected Methods
    public override bool ValidateDescriptor()
    {
        var axleCount = axles.Count;
        if (axleCount == 0)
        {
            ValidateMsg = "Axle list is in Wheels descriptor is empty. Please fill";
            return false;
        }

        // Per-axle validity is checked before indices, so a broken axle is reported by its own
        // index.
        foreach (var axle in axles)
        {
            if (axle.IsValid())
                continue;
            
            ValidateMsg = "Null or Duplicated wheel in axle: " + axle.index + ". Please check";
            return false;
        }

        // ReSharper disable once ForCanBeConvertedToForeach
        // ReSharper disable once LoopCanBeConvertedToQuery
        for (int index = 0; index < axleCount; ++index)
        {
            var axleIndex = axles[index].index;
            if (axleIndex != index)
            {
                ValidateMsg = "Axle index:" + axleIndex + " is incorrect. Maybe is duplicated. Index needs to be [0, Count of Axles - 1]";
                return false;
            }
        }

        return base.ValidateDescriptor();
    }

    private void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("Wheels Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
    #endregion
    #region Descriptor Clases
    [Serializable]
    public class Axle : IComparable<Axle>
    {
        #region Constructor
        public Axle()
        {
            this.index = 0;
            this.leftWheel = new WheelDescriptor();
            this.rightWheel = new WheelDescriptor();
        }
        #endregion
        #region Serializable
        public int index;
        public WheelDescriptor uniqueWheel;
        public WheelDescriptor leftWheel;
        public WheelDescriptor rightWheel;
        #endregion
        #region Public Methods
        /// <summary>
        /// Orders axles by index, the same order that ValidateDescriptor demands of the list.
        /// </summary>
        public int CompareTo(Axle other)
        {
            return index.CompareTo(other.index);
        }

        /// <summary>
        /// An axle is valid with a unique wheel, or with both side wheels set to different
        /// transforms; two sides pointing at one transform count as invalid.
        /// </summary>
        public bool IsValid()
        {
            if (uniqueWheel.IsValid())
                return true;

            // ReSharper disable once ConvertIfStatementToReturnStatement
            // ReSharper disable once SimplifyConditionalTernaryExpression
            return leftWheel.IsValid() && rightWheel.IsValid() && leftWheel.wheel != rightWheel.wheel ? true : false;
        }

        #endregion
    }

    [Serializable]
    public class WheelDescriptor
    {
        public Transform suspension;
        public Transform caliper;
        [NotNull]
        public Transform wheel;

        #region Public Methods
        public bool IsValid()
        {
            return wheel != null;
        }
        #endregion
    }
    #endregion
}
