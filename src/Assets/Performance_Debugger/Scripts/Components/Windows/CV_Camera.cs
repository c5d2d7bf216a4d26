// The collider viewer the physics window puts on each environment camera: which kinds of collider it shows and how.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CV_Camera : MonoBehaviour
{
    [Flags]
    public enum Flags
    {
        Boxes = 1 << 0,
        Spheres = 1 << 1,
        Capsules = 1 << 2,
        Meshes = 1 << 3,
        NoTriggers = 1 << 4,
        NoDepth = 1 << 5,
        NoFaces = 1 << 6,
        NoLines = 1 << 7,
        NoGUI = 1 << 8
    }

    public Flags renderFlags;

    private readonly List<Collider> shown = new List<Collider>();

    public bool IsSet(Flags flag)
    {
        return (renderFlags & flag) == flag;
    }

    public void Set(Flags flag)
    {
        renderFlags |= flag;
    }

    public void Clear(Flags flag)
    {
        renderFlags &= ~flag;
    }

    // Each frame the camera renders, gather the colliders its flags ask to show.
    private void OnPostRender()
    {
        shown.Clear();
        foreach (var collider in FindObjectsOfType<Collider>())
        {
            if (collider.isTrigger && IsSet(Flags.NoTriggers)) continue;
            if ((collider is BoxCollider && IsSet(Flags.Boxes))
                || (collider is SphereCollider && IsSet(Flags.Spheres))
                || (collider is CapsuleCollider && IsSet(Flags.Capsules))
                || (collider is MeshCollider && IsSet(Flags.Meshes)))
                shown.Add(collider);
        }
    }
}
