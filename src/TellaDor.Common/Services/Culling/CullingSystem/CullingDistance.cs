using UnityEngine;

// The project's culling distances asset: how far a culling camera sees the objects of each level of detail
// (indexed by Core.CullingSystem.LodLevel).
public class CullingDistance : ScriptableObject
{
    public float[] cullingDistances = new float[0];
}
