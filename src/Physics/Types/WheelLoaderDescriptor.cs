/*
 * Describes a wheel loader rig with steering, boom and bucket axes, boom and bucket cylinders,
 * optional steering cylinders and a bellcrank. Validation reports the first rig object with a null
 * field and then defers to the MachineryDescriptor check. OnValidate logs an error on failure.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class WheelLoaderDescriptor : MachineryDescriptor
{
    [NotNull]
    public Transform steeringAxis;
    [NotNull]
    public Transform boomAxis;
    [NotNull]
    public Transform bucketAxis;
    public Cylinder boomCylinder;
    public Cylinder bucketCylinder;
    public bool hasSteeringCylinders;
    public Cylinder rightSteeringCylinder;
    public Cylinder leftSteeringCylinder;
    public Bellcrank bellcrank;

    public override bool ValidateDescriptor()
    {
        // The steering cylinders are left out of this list even when hasSteeringCylinders is true.
        var objectsToCheck = new object[] {boomCylinder, bucketCylinder, bellcrank};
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

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("Wheel Loader Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}
