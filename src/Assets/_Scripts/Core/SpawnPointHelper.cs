/*
 * Gives each SpawnPointDescriptor below this object a ColliderFreeRoomVisualHelper, copies this
 * object's box size, offset, masks and ground tolerance onto those helpers, and collects the ones
 * that fail into errorHelperList. Check runs these steps in that order because the test reads
 * values that were copied onto helpers gathered first. It runs again on every inspector change and
 * on Reset.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.SceneryService;
using UnityEngine;

/*
* @file: SpawnPointHelper.cs
* @brief: Checks the spawn points below this object for obstacles and missing ground.
* @dependencies: Interfaces the environment module with the SpawnHelper service
*/
[ExecuteInEditMode]
public partial class SpawnPointHelper : MonoBehaviour
{
    public LayerMask layerMask;

    public LayerMask groundMask;

    public float groundDistanceTolerance;

    public List<SpawnPointDescriptor> spawnPointList;

    public List<ColliderFreeRoomVisualHelper> helperList;

    public List<ColliderFreeRoomVisualHelper> errorHelperList;

    public void Check()
    {
        InitList();
        SetHelperValues();
        SearchErrors();
    }

    private void InitList()
    {
        // Passing true includes inactive children, so disabled spawn points are checked too.
        spawnPointList = GetComponentsInChildren<SpawnPointDescriptor>(true).ToList();

        helperList = new List<ColliderFreeRoomVisualHelper>();

        foreach (var spawnPoint in spawnPointList)
        {
            var helper = spawnPoint.GetComponent<ColliderFreeRoomVisualHelper>();
            
            // A helper is added only when one is missing, so repeated checks reuse existing
            // helpers instead of stacking components.
            if(ObjectUtil.IsNull(helper))
                helper = spawnPoint.gameObject.AddComponent<ColliderFreeRoomVisualHelper>();
            
            helperList.Add(helper);
        }
    }

    private void SetHelperValues()
    {
        foreach (var helper in helperList)
        {
            helper.size = size;
            helper.offset = offset;
            helper.layerMask = layerMask;
            helper.groundLayers = groundMask;
            helper.distanceTol = groundDistanceTolerance;
        }
    }
    
    private void SearchErrors()
    {
        errorHelperList = new List<ColliderFreeRoomVisualHelper>();

        foreach (var helper in helperList)
        {
            // A spawn point is flagged if the box cast reports any hit at all, or if
            // CheckCornerHit returns false.
            var error = helper.BoxCastAll().Length != 0 || !helper.CheckCornerHit();

            if(error)
                errorHelperList.Add(helper);
        }
    }

    public void OnDestroy()
    {
        foreach (var helper in helperList)
        {
            // Every listed helper is removed, both those Check added and those the spawn point
            // already carried.
            DestroyImmediate(helper);
        }
    }

    private void OnValidate()
    {
        Check();
    }

    private void Reset()
    {
        size = new Vector3(4f, 2f, 30f);
        offset = new Vector3 (0,1.3f,0);
        layerMask = (1 << LayerMask.NameToLayer("P_Ground"));
        layerMask |= (1 << LayerMask.NameToLayer("P_Obstacle"));
        layerMask |= (1 << LayerMask.NameToLayer("P_GroundTerrain"));
        groundMask = (1 << LayerMask.NameToLayer("P_Ground"));
        groundMask |= (1 << LayerMask.NameToLayer("Default"));
        groundMask |= (1 << LayerMask.NameToLayer("P_GroundTerrain"));
        groundDistanceTolerance = 0.1f;

        // Running Check here makes the new defaults reach the helpers at once.
        Check();
    }
}
