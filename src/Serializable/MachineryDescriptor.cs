/*
 * Base class for machinery descriptors and home of the serializable rig types the subclasses use:
 * cylinders, bellcranks, pistons and telescopic cylinders. ValidateDescriptor checks every object
 * from GetObjectsToCheck for null fields and stops at the first one, adding the title and detail
 * to ValidateMsg. Otherwise it falls through to the base vehicle check.
 */
using System;
using UnityEngine;

public abstract class MachineryDescriptor : BaseVehicleDescriptor {

    public override bool ValidateDescriptor()
    {

        var objectsToCheck = GetObjectsToCheck();
        // ValidateMsg is cleared first, so only the current run's failure is reported.
        ValidateMsg = string.Empty;
        string msg = string.Empty;

        foreach (var obj in objectsToCheck)
        {
            if (ValidationUtils.AreThereNullFields(obj, out msg))
            {
                ValidateMsg += Title();
                ValidateMsg += msg;
                return false;
            }
        }

        return base.ValidateDescriptor();
    }

    /// <summary>
    /// Subclasses override this to add their rig objects; the default empty array makes the loop a
    /// no-op.
    /// </summary>
    protected virtual object[] GetObjectsToCheck()
    {
        return new object[0];
    }
    [Serializable]
    public class Cylinder
    {
        [NotNull]
        public Transform axis;
        [NotNull]
        public Transform piston;
        [NotNull]
        public Transform link;
    }

    [Serializable]
    public class Bellcrank
    {
        [NotNull]
        public Transform axis;
        [NotNull]
        public Transform front;
        [NotNull]
        public Transform bucketAxis;
        [NotNull]
        public Transform bucketLink;
        [NotNull]
        public float bellcrankLength;
        [NotNull]
        public float bellcrankBucketLength;
    }

    [Serializable]
    public class Piston
    {
        public Transform t;
        public float length;
        /// <summary>
        /// Defaults to true for each new Piston entry.
        /// </summary>
        public bool canShift = true;
    }

    [Serializable]
    public class TelescopicCylinder
    {
        public Transform axis;
        public Piston[] pistons;
        public Transform link;
    }
}
