/*
 * Makes sure a sand-cargo vehicle setup has its SandAnimator assigned before the base vehicle
 * check runs. OnValidate repeats the check on every inspector change and logs an error that names
 * the GameObject when it fails.
 */
using UnityEngine;

public class SandCargoDescriptor : BaseVehicleDescriptor
{
    public Animator SandAnimator;
    public VisualContainerType ContainerType;

    public override bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;
        string msg = string.Empty;

        // msg stays empty, so the failure message is the title alone.
        if (ObjectUtil.IsNull(SandAnimator))
        {
            ValidateMsg += Title();
            ValidateMsg += msg;
            return false;
        }

        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("UserVehicle Sand Cargo Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }

    /// <summary>
    /// Unity stores enums as their integer values, so these explicit numbers keep saved
    /// ContainerType choices stable.
    /// </summary>
    public enum VisualContainerType
    {
        DumperBucket = 0,
        ExcavatorBucket = 1,
        FrontLoaderBucket = 2
    }
}
