/*
 * Keeps a duplicate-free list of Carriable-tagged rigidbodies whose colliders are inside this
 * trigger, adding them on enter and removing them on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class DumperRigidBodiesContainer : MonoBehaviour
{
    private List<Rigidbody> _RigidBodiesInDumper = new List<Rigidbody>();

    private void OnTriggerEnter(Collider col)
    {
        var rigidbody = col.attachedRigidbody;
        // Colliders without an attached rigidbody are ignored.
        if (rigidbody)
        {
            if (rigidbody.CompareTag("Carriable") && !_RigidBodiesInDumper.Contains(rigidbody))
            {
                _RigidBodiesInDumper.Add(rigidbody);
            }
        }
    }
    private void OnTriggerExit(Collider col)
    {
        var rigidbody = col.attachedRigidbody;
        if (rigidbody)
        {
            if (rigidbody.CompareTag("Carriable") && _RigidBodiesInDumper.Contains(rigidbody))
            {
                _RigidBodiesInDumper.Remove(rigidbody);
            }
        }
    }

    private void OnDisable()
    {
        // Disabling deactivates the GameObject of every tracked body, then empties the list.
        foreach (Rigidbody rb in _RigidBodiesInDumper)
        {
            rb.gameObject.SetActive(false);
        }
        _RigidBodiesInDumper.Clear();
    }

    private void OnDestroy()
    {
        _RigidBodiesInDumper.Clear();
        _RigidBodiesInDumper = null;
    }

}
