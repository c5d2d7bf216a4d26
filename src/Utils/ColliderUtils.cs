/*
 * Measures and compares the colliders on GameObject hierarchies using their axis-aligned world
 * bounds. Two helpers briefly re-orient a transform so that world z follows its forward, then
 * restore it. The overlap tests compare every collider pair, and one of them switches remote
 * colliders on while testing them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ColliderUtils
{
    /// <summary>
    /// Finding the line from transform.position to the farest forward point of a collider existing on a GameObject (its children included), THE FOWRARD VECTOR OF "GameObject Transform" ORIENTATES ALL MADE CALCULATIONS!!!!!!
    /// </summary>
    /// <param name="gameObject">GameObject that have all the collider nedded</param>
    /// <returns></returns>
    public static Vector3 FarestForwardPointDefinedByColliders(GameObject gameObject)
    {
        Transform transform = gameObject.transform;
        // Only non-trigger colliders are used; this overload skips inactive children.
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToArray();

        // With no colliders the result is the position itself, a zero-length line.
        if (colliders.Length == 0) return transform.position;

        Vector3 orientation = transform.forward;
        float maxZ = transform.position.z;
        // Facing the object along world z lets bounds.max.z measure reach along its own forward.
        // Starting maxZ at position.z keeps the range from going negative.
        transform.forward = Vector3.forward; // Reset Transform

        foreach (var collider in colliders)
        {
            Bounds colliderBounds = collider.bounds;
            if (colliderBounds.max.z > maxZ) maxZ = colliderBounds.max.z;
        }

        // For example, with position z 5 and furthest bound z 12, the range is 7, so the point
        // lies 7 units along the original forward.
        float range = maxZ - transform.position.z;
        transform.forward = orientation;

        return transform.position + orientation * range;
    }

    public static bool IsPointInsideGameObjectColliders(GameObject go, Vector3 position)
    {
        Collider[] colliders = go.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToArray();

        if (colliders.Length == 0) return false;

        // Axis-aligned bounds are used, so a point in the corner of the box around a rotated or
        // round collider still counts as inside.
        return colliders.Any(collider => collider.bounds.Contains(position));
    }
    public static bool AreGameObjectCollidersOverlapping(GameObject gameObject, GameObject other, bool triggersIncluded = true)
    {
        // Passing true includes colliders on inactive children.
        Collider[] gameObjectColliders = gameObject.GetComponentsInChildren<Collider>(true);
        Collider[] otherColliders = other.GetComponentsInChildren<Collider>(true);

        if (!triggersIncluded)
        {
            gameObjectColliders = gameObjectColliders.Where(x => !x.isTrigger).ToArray();
            otherColliders = otherColliders.Where(x => !x.isTrigger).ToArray();
        }

        foreach (var collider1 in gameObjectColliders)
        {
            foreach (var collider2 in otherColliders)
            {
                if (collider1.bounds.Intersects(collider2.bounds))
                {
                    // Returns on the first intersecting pair of bounds.
                    return true;
                }
            }
        }
        return false;
    }


    public static Collider MostForwardCollider(IList<Collider> colliders, Transform parent)
    {
        if (colliders.Count == 0) return null;
        // An empty list gives null. A single collider is returned without moving the parent.
        if (colliders.Count == 1) return colliders[0];

        Quaternion tempRotation = parent.rotation;
        Vector3 tempPosition = parent.position;

        // With the parent unrotated at the origin, max.z compares the colliders along the parent's
        // forward. Rotation and position are put back before returning.
        parent.rotation = Quaternion.identity;
        parent.position = Vector3.zero;
        Collider mostForwardCollider = colliders[0];

        float maxZ = mostForwardCollider.bounds.max.z;
        for (int i = 1; i < colliders.Count; i++)
        {
            Collider actual = colliders[i];
            float actualZ = actual.bounds.max.z;
            if (actualZ > maxZ)
            {
                maxZ = actualZ;
                mostForwardCollider = actual;
            }
        }

        parent.rotation = tempRotation;
        parent.position = tempPosition;

        return mostForwardCollider;
    }

    public static bool AreGameObjectCollidersWithLocalTagOverlapping(GameObject remoteGO, GameObject localGO, LayerMask layerMask)
    {
        Collider[] remoteColliders = remoteGO.GetComponentsInChildren<Collider>(true);
        Collider[] localColliders = localGO.GetComponentsInChildren<Collider>(true);

        // Gets only local colliders
        localColliders = localColliders.Where(x => ((1 << x.gameObject.layer) & layerMask.value) != 0).ToArray();

        foreach (var remoteCollider in remoteColliders)
        {
            // A disabled collider reports empty bounds, so each remote collider is enabled for its
            // test. Afterwards it is left disabled whatever its earlier state, including on the
            // early return.
            remoteCollider.enabled = true;
            foreach (var localCollider in localColliders)
            {
                if (remoteCollider.bounds.Intersects(localCollider.bounds))
                {
                    remoteCollider.enabled = false;
                    return true;
                }
            }

            remoteCollider.enabled = false;
        }

        return false;
    }
}
