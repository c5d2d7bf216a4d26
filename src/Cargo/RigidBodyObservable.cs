// A trigger zone that tells its observers which colliders enter, stay in and leave it (with itself as the sender).
using System;
using UnityEngine;

public class RigidBodyObservable : MonoBehaviour
{
    public event Action<Collider, GameObject> OnTriggerEnterObserver;
    public event Action<Collider, GameObject> OnTriggerStayObserver;
    public event Action<Collider, GameObject> OnTriggerExitObserver;

    private void OnTriggerEnter(Collider other)
    {
        OnTriggerEnterObserver?.Invoke(other, gameObject);
    }

    private void OnTriggerStay(Collider other)
    {
        OnTriggerStayObserver?.Invoke(other, gameObject);
    }

    private void OnTriggerExit(Collider other)
    {
        OnTriggerExitObserver?.Invoke(other, gameObject);
    }
}
