/*
 * Validates a camera pivot and fills ValidateMsg when a check fails. An assigned joint must lock X
 * and Z movement, keep X and Z rotation limited and lock Y rotation. The transform must sit at the
 * local origin with no rotation before base validation runs.
 */
using UnityEngine;

public class CameraPivotDescritor : BaseVehicleDescriptor
{
    [NotNull]
    public ConfigurableJoint joint;

    public override bool ValidateDescriptor()
    {
        // A null joint skips the joint checks, so validation can pass without one.
        if (joint != null)
        {
            bool jointValid = CheckJoint();
            if(!jointValid) return false;
        }
        
        var transformValid = CheckTransform();
        if (!transformValid) return false;

        return base.ValidateDescriptor();
    }

    bool CheckJoint()
    {
        return CheckLocked();
    }

    bool CheckLocked()
    {
        // Linear Y motion is not checked.
        bool checkMotion = 
            joint.xMotion == ConfigurableJointMotion.Locked &&
            joint.zMotion == ConfigurableJointMotion.Locked;

        bool checkRotation = 
            joint.angularXMotion == ConfigurableJointMotion.Limited &&
            joint.angularYMotion == ConfigurableJointMotion.Locked &&
            joint.angularZMotion == ConfigurableJointMotion.Limited;

        if(!checkMotion) ValidateMsg = "Motion Lock Error. Please check";
        // When both checks fail, this message replaces the motion one.
        if(!checkRotation) ValidateMsg = "Rotation Lock Error. Please check";

        return checkMotion && checkRotation;
    }

    bool CheckTransform()
    {
        // Uses Unity's approximate equality for Vector3 and Quaternion, so tiny offsets still
        // pass.
        if (transform.localPosition != Vector3.zero)
        {
            ValidateMsg = "Position must be (0, 0, 0)";
            return false;
        }
        else if(transform.localRotation != Quaternion.identity)
        {
            ValidateMsg = "Rotation must be (0, 0, 0)";
            return false;
        }

        return true;
    }
}
