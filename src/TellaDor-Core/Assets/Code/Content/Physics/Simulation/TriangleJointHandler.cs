/*
 * Replaces the vehicle's BindLocalRotation targets with the model's triangle transform. Nothing
 * changes if the model root lacks the descriptor or no BindLocalRotation exists under the vehicle.
 */
using VehiclePhysics;
using EdyCommonTools;
using UnityEngine;

public static class TriangleJointHandler
{
    public static void Setup(VehicleBase vehicle, GameObject model)
    {
        var triangleJointDescriptor = model.GetComponent<TriangleJointDescriptor>();

        BindLocalRotation bindLocalRotation = vehicle.GetComponentInChildren<BindLocalRotation>();

        if (triangleJointDescriptor != null  && bindLocalRotation != null)
        {
            bindLocalRotation.targets = new[] { triangleJointDescriptor.triangle };
        }
    }
}
