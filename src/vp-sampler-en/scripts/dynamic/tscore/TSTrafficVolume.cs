/*
 * Trigger volume that drops a car from its list when that car's collider leaves, matching only
 * colliders on the "Traffic Cars" layer.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TSTrafficVolume : MonoBehaviour
{
    public int maxAllowedCars = 10;
    public List<TSTrafficAI> carsOnThisSection = new List<TSTrafficAI>();

    void OnTriggerExit(Collider car)
    {
        if (car.gameObject.layer == LayerMask.NameToLayer("Traffic Cars"))
        {
            carsOnThisSection.Remove(car.GetComponent<TSTrafficAI>());
        }
    }
}
