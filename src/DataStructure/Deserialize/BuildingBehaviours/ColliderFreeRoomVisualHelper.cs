/*
 * Draws editor gizmos that check whether a box-shaped room behind this object is free of colliders
 * and rests on level ground. OnDrawGizmosSelected box-casts along -forward and marks each hit. The
 * hits set the collides flag, which DrawSizeAndOffset then reads to colour the room box.
 * DrawCorners casts a ray down from each of four bottom corners, and CheckCornerHit passes only if
 * every ray hits ground at nearly the same distance. Reset supplies the default size, offset,
 * colours and layers.
 */
using System.Linq;
using UnityEngine;

public partial class ColliderFreeRoomVisualHelper : MonoBehaviour
{
    public LayerMask layerMask;
    public Color rightColor;
    public Color wrongColor;
    public bool cubeWired;

    [Header("Hit Settings")]
    public Color hitPointColor;
    public float hitSize;
    public bool hitWired;

    [Header("Corner Settings")]
    public LayerMask groundLayers;
    public float distanceTol = 0.1f;
    const float CORNER_RAYCAST_DISTANCE = 20f;

    /// <summary>
    /// Shared between OnDrawGizmosSelected and DrawSizeAndOffset, and cleared at the start of every
    /// draw so an old hit does not keep the box red.
    /// </summary>
    private bool collides = false;

    void OnDrawGizmosSelected()
    {
        collides = false;

        // Draw hits
        Gizmos.color = hitPointColor;
        foreach (var hit in BoxCastAll())
        {
            collides = true;

            if (hitWired)
            {
                Gizmos.DrawWireSphere(hit.point, hitSize);
            }
            else
            {
                Gizmos.DrawSphere(hit.point, hitSize);
            }
        }

        DrawCorners();
        // Must run after the hit loop because it reads collides. It also switches Gizmos.matrix to
        // local space, so the world-space corner lines are drawn before it.
        DrawSizeAndOffset();
    }

    void DrawSizeAndOffset()
    {
        if (collides)
        {
            Gizmos.color = wrongColor;
        }
        else
        {
            Gizmos.color = rightColor;
        }

        Gizmos.matrix = transform.localToWorldMatrix;


        Vector3 gizmoOffset = Vector3.zero;
        // The cast sweeps size.z along -forward, so the drawn box is centred half its depth behind
        // the pivot. With the default depth of 30, the centre is at local z -15 plus offset.
        gizmoOffset.z -= size.z / 2;
        gizmoOffset += offset; // We need this because BoxCast can't be OffsetCasted.

        if (cubeWired)
        {
            Gizmos.DrawWireCube(gizmoOffset, size);
        }
        else
        {
            Gizmos.DrawCube(gizmoOffset, size);
        }


    }

    public RaycastHit[] BoxCastAll()
    {
        Vector3 position = transform.position + offset;
        Vector3 halfExtents = size / 2;
        // The box becomes a thin 0.02-deep slab that is swept over the full depth, rather than a
        // full box cast from the start.
        halfExtents.z = 0.01f;
        Vector3 direction = -transform.forward;
        Quaternion orientation = transform.rotation;
        float maxDistance = size.z;
        var hits = Physics.BoxCastAll(position, halfExtents, direction, orientation, maxDistance, layerMask, QueryTriggerInteraction.Ignore);

        return hits;
    }

    public void DrawCorners()
    {
        Gizmos.color = Color.black;
        Vector3 gizmoDirection = -transform.up;

        Vector3[] corners = GetBottomCorners();
        RaycastHit[] cornerHits = CornerRayCast();
        // One level test colours all four corner lines alike.
        Gizmos.color = CheckCornerHit(cornerHits) ? rightColor : wrongColor;

        for (int i = 0; i < corners.Length; i++)
        {
            Vector3 corner = corners[i];
            RaycastHit cornerHit = cornerHits[i];

            // A missed raycast leaves a default hit with a null collider, so the full-length ray
            // is drawn instead of a line to a hit point.
            if (cornerHit.collider == null)
            {
                Gizmos.DrawRay(corner, gizmoDirection * CORNER_RAYCAST_DISTANCE);
            }
            else
            {
                Gizmos.DrawLine(corner, cornerHit.point);
            }
        }
    }
    public RaycastHit[] CornerRayCast()
    {
        RaycastHit[] hits = new RaycastHit[4];
        Vector3[] corners = GetBottomCorners();
        Vector3 direction = -transform.up;

        for (int i = 0; i < corners.Length; i++)
        {
            Vector3 corner = corners[i];
            // The return value is ignored; on a miss, hit stays default, and CheckCornerHit later
            // treats its null collider as a failure.
            Physics.Raycast(corner, direction, out var hit, CORNER_RAYCAST_DISTANCE, groundLayers, QueryTriggerInteraction.Ignore);

            hits[i] = hit;
        }

        return hits;
    }

    public bool CheckCornerHit()
    {
        return CheckCornerHit(CornerRayCast());
    }

    public bool CheckCornerHit(RaycastHit[] cornerRayCast)
    {
        {
            bool allHitted = cornerRayCast.All(hit => hit.collider != null);
            // Any missing corner fails at once, before distances are averaged.
            if (!allHitted) return false;
        }

        float averageDistance = cornerRayCast.Average(hit => hit.distance);

        {
            // For example, distances 1.0, 1.05, 1.0 and 1.15 average 1.05, and 1.15 − 1.05 = 0.1
            // is not below the default tolerance of 0.1, so the check fails.
            return cornerRayCast.All(hit => Mathf.Abs(hit.distance - averageDistance) < distanceTol);
        }
    }

    Vector3[] GetBottomCorners()
    {
        Vector3[] corners = new Vector3[4];
        Transform t = transform;
        Vector3 direction = -transform.up;
        Vector3 position = transform.position;
        Vector3 halfExtents = size / 2;
        // Steps down by half the height less offset.y. With the defaults, height 2 and offset.y
        // 0.5, that is 0.5 below the position.
        Vector3 bottom = position + direction * (halfExtents.y - offset.y);

        Vector3 botOffset = bottom + t.forward * offset.z;

        // Both front corners are shifted by offset.x. With half-width 2 and offset.x 0, they land
        // at +2 and −2 along right.
        corners[0] = botOffset + t.right * (halfExtents.x + offset.x);
        corners[1] = botOffset - t.right * (halfExtents.x - offset.x);

        // The back corners sit size.z along -forward, the same direction and length as the box
        // cast.
        corners[2] = corners[0] - t.forward * size.z;
        corners[3] = corners[1] - t.forward * size.z;
        return corners;
    }

    void Reset()
    {
        size = new Vector3(4f, 2f, 30f);
        offset = new Vector3(0f, 0.5f, 0f);
        layerMask = 1 << LayerMask.NameToLayer("Default");

        rightColor = Color.green;
        wrongColor = new Color(0.94f, 0.5f, 0.5f, 0.7f);
        cubeWired = false;

        hitPointColor = Color.red;
        hitSize = 0.5f;
        hitWired = true;

        groundLayers = 1 << LayerMask.NameToLayer("Default");
        distanceTol = 0.1f;
    }
}
