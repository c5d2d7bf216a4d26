using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
* @file: SpawnZoneDescriptor.cs
* @brief: Descriptor for a spawn zone. A spawn zone is a group of spawn points created by the decorator.
*/
public class SpawnZoneDescriptor : MonoBehaviour
{
    public int spawnPointIndex;
    public List<SpawnPointDescriptor> GetSpawnPoints()
    {
        return GetComponentsInChildren<SpawnPointDescriptor>().ToList();
    }
}
