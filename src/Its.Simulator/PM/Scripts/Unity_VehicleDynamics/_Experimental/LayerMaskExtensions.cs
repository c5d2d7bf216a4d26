// Layer mask helpers: the mask of every layer, the mask of named layers, and whether a layer is in a mask.
using UnityEngine;

public static class LayerMaskExtensions
{
    public static LayerMask Everything()
    {
        return ~0;
    }

    public static LayerMask NamesToMask(params string[] layerNames)
    {
        int mask = 0;
        foreach (var name in layerNames)
        {
            int layer = LayerMask.NameToLayer(name);
            if (layer >= 0) mask |= 1 << layer;
        }
        return mask;
    }

    public static bool IsLayerInLayerMask(this LayerMask layerMask, int layer)
    {
        return layer >= 0 && (layerMask.value & (1 << layer)) != 0;
    }

    public static bool IsLayerInLayerMask(int layerMask, int layer)
    {
        return layer >= 0 && (layerMask & (1 << layer)) != 0;
    }
}
