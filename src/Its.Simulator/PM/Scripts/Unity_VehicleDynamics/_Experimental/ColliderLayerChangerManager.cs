// Puts every collider of a vehicle on the vehicle's layer, and gives the mask of that layer (the vehicle's size is measured on it).
using System;
using UnityEngine;

[Serializable]
public class ColliderLayerChangerManager
{
    public string defaultLayer = "P_UserVehicle";

    public UnityEngine.LayerMask LayerMask { get; private set; }

    public void CalculateLayerMask()
    {
        int layer = UnityEngine.LayerMask.NameToLayer(defaultLayer);
        LayerMask = layer >= 0 ? (UnityEngine.LayerMask)(1 << layer) : (UnityEngine.LayerMask)0;
    }

    public void Apply(GameObject root)
    {
        int layer = UnityEngine.LayerMask.NameToLayer(defaultLayer);
        if (layer < 0) return;
        foreach (var collider in root.GetComponentsInChildren<Collider>(true))
            collider.gameObject.layer = layer;
    }
}
