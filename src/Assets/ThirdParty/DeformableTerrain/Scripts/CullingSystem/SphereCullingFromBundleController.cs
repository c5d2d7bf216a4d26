/*
 * Manages one region whose prefabs come from an asset bundle and exist only while the region is
 * seen. Culling callbacks in SnowSystemController raise the nHolding counters; SetActive(bool),
 * ForceActive or SetActiveAdditional copies one of them into the applied counter, and SetActive()
 * then loads or unloads based on the applied counters and the occluded flag. While any applied
 * counter is above zero, Update asks the system for an occlusion test every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.DeformableSurfaceCulling
{
    public class SphereCullingFromBundleController : MonoBehaviour
    {
        public event Action<DeformableSurface> OnSpawn;
        public event Action<DeformableSurface> OnDestroy;

        public bool drawGizmo = false;

        [Space]
        public string bundleName = string.Empty;
        public List<string> bundleItems = new List<string>();
        public bool spawned = false;
        /// <summary>
        /// Set by the system's occlusion test; while true nothing renders, whatever the counters
        /// say.
        /// </summary>
        public bool occluded = false;
        public GameObject objectsRoot;
        public float Radius;
        /// <summary>
        /// Applied counts read by ShouldRender; the nHolding fields below are live counts from
        /// culling callbacks, copied up only when the system processes an event.
        /// </summary>
        public int nCameras = 0;
        public int nRearview = 0;
        public int nCamerasAdditional = 0;
        public int nHoldingCameras = 0;
        public int nHoldingRearview = 0;
        public int nHoldingCamerasAdditional = 0;
        /// <summary>
        /// Slot of this controller in the system's bounding sphere array, assigned in Init.
        /// </summary>
        public int index;

        float minValue = 0.8f;
        float maxValue = 1.2f;

        private TellaDor.Services.IBundleService bundleService = null;
        private Coroutine coroutine;

        /// <summary>
        /// Applies the held main-camera count and re-evaluates; ForceActive and SetActiveAdditional
        /// do the same for the rearview and additional counts.
        /// </summary>
        public void SetActive(bool set)
        {
            nCameras = nHoldingCameras;
            SetActive();
        }

        public void ForceActive( bool b )
        {
            nRearview = nHoldingRearview;
            SetActive();
        }

        public void SetActiveAdditional(bool set)
        {
            nCamerasAdditional = nHoldingCamerasAdditional;
            SetActive();
        }

        /// <summary>
        /// Nothing happens without an objectsRoot, since spawned objects are parented there.
        /// </summary>
        public void SetActive()
        {
            if (objectsRoot == null) return;

            CheckCoroutine();

            drawGizmo = ShouldRender();

            if (ShouldRender()) Spawn(); else Unload();
        }

        private void Spawn()
        {
            // spawned is set before the load finishes, so repeated calls while loading do not
            // request the bundle again.
            if (ObjectUtil.IsNotNull(bundleService) && !spawned)
            {
                spawned = true;
                bundleService.LoadAssets(bundleItems.ToArray(), "prefab", OnLoad);
            }
        }

        /// <summary>
        /// Callback of LoadAssets: instantiates each loaded prefab under objectsRoot and reports
        /// its DeformableSurface component, which GetComponent returns as null when absent.
        /// </summary>
        private void OnLoad(UnityEngine.Object[] objects)
        {
            foreach (GameObject loaded in objects)
            {
                GameObject go = Instantiate(loaded);
                go.transform.parent = objectsRoot.transform;

                if (ObjectUtil.IsNotNull(OnSpawn)) OnSpawn(go.GetComponent<DeformableSurface>());
            }
        }

        private void Unload()
        {
            if (!spawned) return;

            // We have to iterate in a local list to avoid changing the size of
            // the parented objects in objectsRoot
            List<GameObject> gos = new List<GameObject>();

            for (int i = 0; i < objectsRoot.transform.childCount; i++)
            {
                GameObject go = objectsRoot.transform.GetChild(i).gameObject;
                gos.Add(go);

                // Listeners hear about each surface before anything is destroyed.
                if (ObjectUtil.IsNotNull(OnDestroy)) OnDestroy(go.GetComponent<DeformableSurface>());
            }

            for (int i = 0; i < gos.Count; i++)
            {
                gos[i].transform.parent = null;
                // Detaching first and destroying immediately empties objectsRoot within this call.
                DestroyImmediate(gos[i], false);
            }

            if (ObjectUtil.IsNull(bundleService))
                return;

            // spawned goes false only if the bundle reports it was unloaded; otherwise a later
            // Spawn will not reload.
            spawned = !bundleService.UnloadBundle("xx_xx_smp/" + bundleName, true);
        }

        public void SetOccluded(bool set)
        {
            occluded = set;
            SetActive();
        }

        /// <summary>
        /// True when not occluded and at least one applied count is positive; e.g. nRearview 1 with
        /// occluded false renders, while any count with occluded true does not.
        /// </summary>
        private bool ShouldRender() => (nCameras > 0 && !occluded) || (nRearview > 0 && !occluded) || nCamerasAdditional > 0 && !occluded;

        private bool ShouldBeActive()
        {
            // Unlike ShouldRender this ignores occlusion, so an occluded controller keeps
            // requesting tests and can become visible again.
            return nCameras > 0 || nRearview > 0 || nCamerasAdditional > 0;
        }

        private void CheckCoroutine()
        {
        }

        private void Update()
        {
            // Relies on the singleton existing; RequestVisibility skips duplicates.
            if (ShouldBeActive()) 
                SnowSystemController.instance.RequestVisibility(this);
        }

        public void SetBundle(TellaDor.Services.IBundleService bundle)
        {
            bundleService = bundle;
        }

        public void Init()
        {
            SetActive();
        }

        /// <summary>
        /// Only the main-camera count is zeroed, matching ClearSystemPivotChanged.
        /// </summary>
        public void ResetCameras()
        {
            nCameras = 0;
            SetActive();
        }

        public void Clear()
        {
            nCameras = 0;
            nRearview = 0;
            nCamerasAdditional = 0;
            SetActive();
        }

        public void FinalizeInEditor()
        {

        }
    }
}
