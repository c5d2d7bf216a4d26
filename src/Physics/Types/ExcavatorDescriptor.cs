/*
 * Describes an excavator rig with swing, boom, stick and bucket axes, three cylinders and a
 * bellcrank. Validation fails on the first of these rig objects that has a null field, reporting
 * the title and detail. It then defers to the MachineryDescriptor check, and OnValidate logs
 * failures in the editor.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ExcavatorDescriptor : MachineryDescriptor
{
    [NotNull]
    public Transform swingAxis;
    [NotNull]
    public Transform boomAxis;
    [NotNull]
    public Transform stickAxis;
    [NotNull]
    public Transform bucketAxis;

    public Cylinder boomCylinder;
    public Cylinder stickCylinder;
    public Cylinder bucketCylinder;
    public Bellcrank bellcrank;

    public override bool ValidateDescriptor()
    {
        var objectsToCheck = new object[] {boomCylinder, stickCylinder, bucketCylinder, bellcrank};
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
        // GetObjectsToCheck is not overridden here, so the MachineryDescriptor step checks nothing
        // extra before the base vehicle check.
        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("ExcavatorDescriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}
