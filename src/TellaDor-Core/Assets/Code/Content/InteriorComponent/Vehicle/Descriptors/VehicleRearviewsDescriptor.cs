/*
 * Holds the render textures and skinned mesh renderers of a vehicle's rearviews. Validation fails
 * when the texture list is null or empty, and otherwise defers to the base descriptor's checks.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class VehicleRearviewsDescriptor : BaseVehicleDescriptor
{
    // ReSharper disable once InconsistentNaming
    public List<RenderTexture> rearviews = new List<RenderTexture>();

    // ReSharper disable once InconsistentNaming
    public List<SkinnedMeshRenderer> rearviewsRenderers = new List<SkinnedMeshRenderer>();


    public override bool ValidateDescriptor()
    {
        // ReSharper disable once ComplexConditionExpression
        if (ObjectUtil.IsNull(rearviews) || !rearviews.Any())
        {
            ValidateMsg = "There is no Rearviews attached to Vehicle Rearview Descriptor. Please fill";
            return false;
        }

        return base.ValidateDescriptor();
    }

}
