using UnityEngine;

public class MachineryBladeDescriptor : MachineryDescriptor
{
    [NotNull]
    public Transform liftAngle;

    [NotNull]
    public Transform tiltAngle;

    public Cylinder liftCylinder;
    public Cylinder tiltCylinder;

    protected override object[] GetObjectsToCheck()
    {
        var objectsToCheck = new object[] {liftCylinder, tiltCylinder};
        return objectsToCheck;
    }
}
