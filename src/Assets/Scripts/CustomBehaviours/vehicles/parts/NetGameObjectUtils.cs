// Networked game objects: whether an object is networked (has a network identity), and adding a child transform to the
// transforms its TransformSync sends to the other simulators.
using UnityEngine;
using UnityEngine.Networking;

public static class NetGameObjectUtils
{
    public static bool IsNetGameObject(GameObject go)
    {
        return go != null && go.GetComponent<NetworkIdentity>() != null;
    }

    public static void AddNetChild(GameObject netParent, GameObject child, bool interpolateRotation = false)
    {
        if (netParent == null || child == null) return;
        var sync = netParent.GetComponentInParent<TransformSync>();
        if (sync != null) sync.AddTransform(child.transform, interpolateRotation);
    }
}
