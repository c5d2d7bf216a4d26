/*
 * Turns trigger overlaps with the two ground layers into a single on/off dragging event. A counter
 * tracks how many ground colliders are currently inside the trigger. The event fires true only on
 * the first entry and false only when the last collider leaves or the component is disabled.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class BladeDraggingTrigger : MonoBehaviour
{
    public event Action<bool> onDragging;
    private int pGroundLayer = 0;
    private int pGroundTerrainLayer = 0;
    private int isDragging = 0;

    public void Start()
    {
        // NameToLayer returns -1 for a layer name that does not exist, and no collider sits on
        // layer -1, so such a layer never matches.
        pGroundLayer = LayerMask.NameToLayer("P_Ground");
        pGroundTerrainLayer = LayerMask.NameToLayer("P_GroundTerrain");
    }

    public void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.gameObject.layer == pGroundLayer ||
            otherCollider.gameObject.layer == pGroundTerrainLayer)
        {
            if (isDragging == 0)
            {
                if (onDragging != null)
                {
                    onDragging(true);
                }
            }
            isDragging++;
        }
    }

    public void OnTriggerExit(Collider otherCollider)
    {
        if (otherCollider.gameObject.layer == pGroundLayer ||
            otherCollider.gameObject.layer == pGroundTerrainLayer)
        {
            isDragging--;
            // After OnDisable has reset the counter to zero, a later exit would otherwise push it
            // below zero and hide the next true event.
            if (isDragging < 0) isDragging = 0;
            if (isDragging == 0)
            {
                if (onDragging != null)
                {
                    onDragging(false);
                }
            }
        }
    }

    public void OnDisable()
    {
        // Disabling stops trigger callbacks, so listeners are told dragging ended and the count
        // restarts from zero.
        if (isDragging > 0)
        {
            if (onDragging != null)
            {
                onDragging(false);
            }
            isDragging = 0;
        }
    }

    public bool IsDragging()
    {
        return isDragging > 0;
    }
}
