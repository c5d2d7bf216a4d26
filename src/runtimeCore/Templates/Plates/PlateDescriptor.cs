/*
 * Texture descriptor for plates. It maps each column to the texture offset that PlateCreator sends
 * to the shader.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlateDescriptor : VehicleTextureDescriptor
{
    public static class OffsetTextures
    {

        /// <summary>
        /// Columns ZERO to TWO give (0, 0.1), and THREE gives (0, 0.2).
        /// </summary>
        internal static Dictionary<OffsetColumn, Vector2> OffsetY = new Dictionary<OffsetColumn, Vector2>()
        {
            {OffsetColumn.ZERO, new Vector2(0, .1f)},
            {OffsetColumn.ONE, new Vector2(0, .1f)},
            {OffsetColumn.TWO, new Vector2(0, .1f)},
            {OffsetColumn.THREE, new Vector2(0, .2f)}
        };
    }

    /// <summary>
    /// Sets the atlas category to PLATE.
    /// </summary>
    public PlateDescriptor()
    {
        _vehicleTextureCategory = AtlasCategory.PLATE;
    }
}
