/*
 * Holds the spawn-point and trigger prefab references assigned in the Inspector.
 */
using UnityEngine;

public class TrainingManagerScenePrefabs : MonoBehaviour
{
    #region Properties
    public GameObject SpawnPointPrefab;
    public GameObject TriggerPrefab;
    #endregion Properties
}
