/*
 * Counts rigidbodies tagged "Carriable" inside a trigger as cargo of the parent RockContainer. A
 * body's mass is added once, if it keeps the total below the maximum, and is subtracted when the
 * body leaves. The loaded list stops repeated OnTriggerStay calls from counting a body twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class RigidBodyManipulator : MonoBehaviour {
    List<Rigidbody> _rigidBodysLoaded = new List<Rigidbody>();

    RockContainer _rockContainer;

    Transform _rocksParent;
    bool _areRigidbodiesKinematics;
    void Start() {
        _rockContainer = gameObject.GetComponentInParent<RockContainer>();
    }

    void OnTriggerStay(Collider col) {
        Rigidbody auxRB = col.attachedRigidbody;
        if (auxRB && auxRB.CompareTag("Carriable") && !_rigidBodysLoaded.Contains(auxRB)) {
            // The comparison is strict: cargo 900 plus mass 100 against a maximum of 1000 is
            // refused. The body is tried again on later stays while it remains inside.
            bool fitsBelowMaxCargo = ((_rockContainer.GetCargo() + auxRB.mass) < _rockContainer.GetMaxCargo());
            if (fitsBelowMaxCargo) {
                _rigidBodysLoaded.Add(auxRB);
                _rockContainer.AddCargo(auxRB.mass);
            }
        }
    }

    void OnTriggerExit(Collider col) {
        Rigidbody auxRB = col.attachedRigidbody;
        if (auxRB && auxRB.CompareTag("Carriable")) {
            bool remove = _rigidBodysLoaded.Contains(auxRB);
            if (remove) {
                _rigidBodysLoaded.Remove(auxRB);
                _rockContainer.AddCargo(-auxRB.mass);
                // Each body that leaves is handed to the container, which may deactivate it.
                _rockContainer.RigidbodyOperations(auxRB);
            }
        }
    }

    void OnDestroy() {
        _rigidBodysLoaded.Clear();
        _rigidBodysLoaded = null;
    }

}
