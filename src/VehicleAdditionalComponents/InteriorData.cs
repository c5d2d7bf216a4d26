// The project's InteriorData: one variable item of the vehicle interior (a rearview...) named after its prefab,
// with the local position, rotation (euler angles) and scale a preset gives it.
using System;
using UnityEngine;

[Serializable]
public class InteriorData
{
    public string prefabName;
    public Vector3 localPosition;
    public Vector3 localRotation;
    public Vector3 localScale = Vector3.one;

    public string ToPrefabName()
    {
        return prefabName ?? string.Empty;
    }
}
