using UnityEngine;

/*
* @file: SpawnPointDescriptor.cs
* @brief: A spawn point of a spawn zone: where a vehicle is placed, on the ground below it.
*/
public class SpawnPointDescriptor : MonoBehaviour
{
    public float groundSearchHeight = 2f;

    // The point of the ground right below the spawn point, or the spawn point itself when no ground is found.
    public Vector3 CalculatedSpawnPoint
    {
        get
        {
            RaycastHit hit;
            Vector3 origin = transform.position + Vector3.up * groundSearchHeight;
            if (Physics.Raycast(origin, Vector3.down, out hit))
                return hit.point;
            return transform.position;
        }
    }
}
