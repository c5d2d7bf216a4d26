/*
 * Keeps bundle-backed sphere controllers loaded only while some camera can see them. Init gathers
 * every SphereCullingFromBundleController in the scene and builds one shared BoundingSphere array
 * indexed like the controllers. The SetCullingGroupFor methods wrap that array in a Unity
 * CullingGroup per camera, split into main, rearview and additional kinds. Culling callbacks
 * adjust per-controller counters and queue the sphere index, and a coroutine drains those queues a
 * few per frame, running a distance and line-of-sight occlusion test before the controller applies
 * its counts. Controllers also request the occlusion test from their own Update, which this class
 * drains in its Update; Init must run before any SetCullingGroupFor call, because those read the
 * sphere array and the controller list.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TellaDor.Services;

namespace FENVENIA.DeformableSurfaceCulling
{
    public class SnowSystemController : MonoBehaviour
    {
        /// <summary>
        /// One CullingGroup per registration call, grouped by camera kind; all of them share the
        /// boundingSpheres array.
        /// </summary>
        private List<CullingGroup> cullingGroups = new List<CullingGroup>();
        private List<CullingGroup> rearviewGroups = new List<CullingGroup>();
        private List<CullingGroup> _additionalCamerasGroups = new List<CullingGroup>();

        /// <summary>
        /// Cameras used by the occlusion test, each listed once even if registered several times;
        /// CheckCamerasVisibility walks these lists in this order.
        /// </summary>
        private List<Camera> _cameras = new List<Camera>();
        private List<Camera> _rearviews = new List<Camera>();
        private List<Camera> _additionalCameras = new List<Camera>();

        /// <summary>
        /// Controllers waiting for an occlusion test, each held at most once because of the
        /// Contains check in RequestVisibility.
        /// </summary>
        private Queue<SphereCullingFromBundleController> spheresToCheck = new Queue<SphereCullingFromBundleController>();

        /// <summary>
        /// Slot i holds the sphere of controllers[i]; Init also stores i in the controller's index,
        /// which is how culling event indices map back to controllers.
        /// </summary>
        private BoundingSphere[] boundingSpheres;
        private SphereCullingFromBundleController[] controllers;

        /// <summary>
        /// Upper bound on occlusion tests run by Update each frame; Close sets it to 0.
        /// </summary>
        public int SpheresToCheckPerFrame = 2;

        private Ray ray;
        private RaycastHit hit;

        private bool closed;
        public event Action<DeformableSurface> OnSpawn;
        public event Action<DeformableSurface> OnDestroy;

        /// <summary>
        /// Sphere indices waiting for CheckVisibilityOnStateChanged, one queue per camera kind,
        /// each index queued at most once.
        /// </summary>
        private Queue<int> queueCamera = new Queue<int>();
        private Queue<int> queueRearview = new Queue<int>();
        private Queue<int> queueAdditional = new Queue<int>();

        /// <summary>
        /// Latest culling event per sphere index; a newer event for an index still in the queue
        /// overwrites the older one, so only the last state is processed.
        /// </summary>
        private Dictionary<int, CullingGroupEvent> eventsCamera = new Dictionary<int, CullingGroupEvent>();
        private Dictionary<int, CullingGroupEvent> eventsRearview = new Dictionary<int, CullingGroupEvent>();
        private Dictionary<int, CullingGroupEvent> eventsAdditional = new Dictionary<int, CullingGroupEvent>();

        /// <summary>
        /// How many queued events the coroutine handles per frame, across all three queues
        /// together.
        /// </summary>
        public int groupsToCheck = 4;

        /// <summary>
        /// The first instance to wake becomes the singleton; controllers reach the system through
        /// it.
        /// </summary>
        public static SnowSystemController instance = null;

        void Awake()
        {
            // Any later copy destroys its own GameObject and leaves the first instance in place.
            if (instance == null)
                instance = this;
            else if (instance != this)
                Destroy(gameObject);

            closed = false;
            // Mask for the line-of-sight test: only colliders on these two ground layers block the
            // view.
            layerMask = 1 << LayerMask.NameToLayer("P_Ground");
            layerMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");
        }

        public void Init(IBundleService bundleService)
        {
            // The coroutine yields before its first pass, so it can start before controllers is
            // filled below.
            StartCoroutine(CheckVisibilityOnStateChanged());
           
            controllers = FindObjectsOfType<SphereCullingFromBundleController>();

            boundingSpheres = new BoundingSphere[controllers.Length];

            for (int i = 0; i < controllers.Length; i++)
            {
                // Adds the current subscribers of this class's events to each controller; handlers
                // attached to this class after Init are not forwarded.
                controllers[i].OnSpawn += OnSpawn;
                controllers[i].OnDestroy += OnDestroy;
                controllers[i].SetBundle(bundleService);

                // Position and radius are captured once here, so later moves of a controller do
                // not change its culling sphere.
                boundingSpheres[i] = new BoundingSphere(controllers[i].transform.position, controllers[i].Radius);

                controllers[i].index = i;
                // Evaluates the controller's applied counts at once; with all counts at zero it
                // takes the unload path.
                controllers[i].SetActive();
            }
        }

        public int GetNumCameras()
        {
            return _cameras.Count;
        }

        public void SetCullingGroupForCamera(Camera camera)
        {
            // Each call makes a fresh group even for a camera already listed, so registering the
            // same camera twice gives two groups whose callbacks both adjust the counters.
            CullingGroup cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = camera;

            if (!_cameras.Contains(camera))
                _cameras.Add(camera);

            // The array must already exist from Init; sharing it means every group tests the same
            // spheres.
            cullingGroup.SetBoundingSpheres(boundingSpheres);
            cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
            cullingGroup.onStateChanged = new CullingGroup.StateChanged(OnStateChanged);

            cullingGroups.Add(cullingGroup);

            // Re-evaluates every controller's spawn state with its current applied counts.
            foreach (SphereCullingFromBundleController controller in controllers)
            {
                controller.Init();
            }
        }

        public void SetCullingGroupForRearview(Camera camera)
        {
            CullingGroup cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = camera;

            if (!_rearviews.Contains(camera))
                _rearviews.Add(camera);

            cullingGroup.SetBoundingSpheres(boundingSpheres);
            cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
            // Same setup as for a main camera, but events go to OnRearview and the rearview
            // counters.
            cullingGroup.onStateChanged = new CullingGroup.StateChanged(OnRearview);

            rearviewGroups.Add(cullingGroup);

            foreach (SphereCullingFromBundleController controller in controllers)
            {
                controller.Init();
            }
        }

        public void SetCullingGroupForAdditional(Camera camera)
        {
            CullingGroup cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = camera;

            if (!_additionalCameras.Contains(camera))
                _additionalCameras.Add(camera);

            cullingGroup.SetBoundingSpheres(boundingSpheres);
            cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
            // Same again for the additional kind, with events going to OnAdditionalCameras.
            cullingGroup.onStateChanged = new CullingGroup.StateChanged(OnAdditionalCameras);

            _additionalCamerasGroups.Add(cullingGroup);

            foreach (SphereCullingFromBundleController controller in controllers)
            {
                controller.Init();
            }
        }

        /// <summary>
        /// Tears everything down when disabled: controllers and groups are cleared while the lists
        /// still exist, coroutines stop, forwarded handlers are removed, and finally the object
        /// destroys itself.
        /// </summary>
        void OnDisable()
        {
            // Must come before the fields below are nulled, since it walks controllers and the
            // group lists.
            ClearSystem();

            StopAllCoroutines();

            foreach (SphereCullingFromBundleController controller in controllers)
            {
                controller.OnSpawn -= OnSpawn;
                controller.OnDestroy -= OnDestroy;
            }

            boundingSpheres = null;
            controllers = null;
            cullingGroups = null;
            rearviewGroups = null;
            _additionalCamerasGroups = null;

            Destroy(gameObject);
        }

        private void Update()
        {
            // Nothing to do once Close has run or when no controller has asked for a test.
            if (spheresToCheck.Count == 0 || closed) return;

            // Runs at most SpheresToCheckPerFrame tests, e.g. with the default of 2 a queue of 5
            // drains over three frames.
            for (int i = 0; i < SpheresToCheckPerFrame; i++)
            {
                if (spheresToCheck.Count > 0)
                {
                    SphereCullingFromBundleController controller = spheresToCheck.Dequeue();

                    CheckCamerasVisibility(controller);
                }
            }
        }

        public void RequestVisibility(SphereCullingFromBundleController scc)
        {
            // Contains scans the queue linearly; it keeps a controller that requests every frame
            // from piling up.
            if (!spheresToCheck.Contains(scc)) spheresToCheck.Enqueue(scc);
        }

        /// <summary>
        /// A controller counts as visible as soon as one camera of any kind does not occlude it; it
        /// is marked occluded only when every camera in all three lists occludes it, which is also
        /// the result when no cameras are registered. Main cameras are tried first, then rearview,
        /// then additional.
        /// </summary>
        public void CheckCamerasVisibility(SphereCullingFromBundleController cullingCont)
        {
            foreach (Camera camera in _cameras)
            {
                if (OcludedByCamera(camera, cullingCont))
                {

                }
                else
                {
                    cullingCont.SetOccluded(false);
                    return;
                }
            }

            //--Rearviews
            foreach (Camera rearview in _rearviews)
            {
                if (OcludedByCamera(rearview, cullingCont))
                {

                }
                else
                {
                    cullingCont.SetOccluded(false);
                    return;
                }
            }

            foreach (Camera additional in _additionalCameras)
            {
                if (OcludedByCamera(additional, cullingCont))
                {

                }
                else
                {
                    cullingCont.SetOccluded(false);
                    return;
                }
            }

            cullingCont.SetOccluded(true);
        }

        /// <summary>
        /// Returns true when the sphere lies beyond the camera's Water-layer cull distance or when
        /// the ground layers block a line from the camera to it; a null camera counts as not
        /// occluding.
        /// </summary>
        private bool OcludedByCamera(Camera camera, SphereCullingFromBundleController sphere)
        {
            if (camera != null)
            {
                // Cameras whose culling mask excludes the Water layer, other than the one named
                // CameraDS(Clone), skip the test and count as seeing the sphere.
                if (!LayerMaskExtensions.IsLayerInLayerMask(camera.cullingMask, LayerMask.NameToLayer("Water")) && camera.name != "CameraDS(Clone)") return false;

                // The cull distance set for the Water layer serves as the view range for every
                // sphere.
                float dist = camera.layerCullDistances[LayerMask.NameToLayer("Water")];

                var distance = Vector3.Distance(camera.transform.position, sphere.transform.position);

                // For example, with a range of 100 and a sphere 120 away, the sphere is occluded
                // without a raycast.
                if (distance > dist)
                {
                    return true;
                }

                // Aims half a radius above the sphere centre, e.g. 5 units up for a radius of 10.
                var offset = new Vector3(0, sphere.Radius/2f,0);

                // Any hit on the ground layers between camera and target means the view is
                // blocked.
                if (!Physics.Linecast(camera.transform.position, sphere.transform.position + offset, out hit, layerMask))
                {

                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unity culling callback for main cameras: counts how many of them currently see the
        /// sphere, stores the event and queues the index once. The count goes into nHoldingCameras
        /// and reaches the applied count only when the coroutine processes the index.
        /// </summary>
        private void OnStateChanged(CullingGroupEvent cullingEvent)
        {
            SphereCullingFromBundleController scc = GetController(cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)   scc.nHoldingCameras++;
            if (cullingEvent.hasBecomeInvisible) scc.nHoldingCameras--;
            
            eventsCamera[cullingEvent.index] = cullingEvent;
            
            if (!queueCamera.Contains(cullingEvent.index))
                queueCamera.Enqueue(cullingEvent.index);
        }

        /// <summary>
        /// Rearview counterpart of OnStateChanged, feeding nHoldingRearview and the rearview queue.
        /// </summary>
        private void OnRearview(CullingGroupEvent cullingEvent)
        {
            SphereCullingFromBundleController scc = GetController(cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)   scc.nHoldingRearview++;
            if (cullingEvent.hasBecomeInvisible) scc.nHoldingRearview--;

            eventsRearview[cullingEvent.index] = cullingEvent;
            
            if(!queueRearview.Contains(cullingEvent.index)) 
                queueRearview.Enqueue(cullingEvent.index);
        }

        /// <summary>
        /// Counterpart for additional cameras, feeding nHoldingCamerasAdditional and its own queue.
        /// </summary>
        private void OnAdditionalCameras(CullingGroupEvent cullingEvent)
        {
            SphereCullingFromBundleController scc = GetController(cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)   scc.nHoldingCamerasAdditional++;
            if (cullingEvent.hasBecomeInvisible) scc.nHoldingCamerasAdditional--;

            eventsAdditional[cullingEvent.index] = cullingEvent;

            if(!queueAdditional.Contains(cullingEvent.index)) 
                queueAdditional.Enqueue(cullingEvent.index);
        }

        /// <summary>
        /// Each frame handles up to groupsToCheck queued indices. Every pass takes from one queue
        /// only, preferring main over rearview over additional, so rearview and additional work
        /// waits while main entries remain.
        /// </summary>
        IEnumerator CheckVisibilityOnStateChanged()
        {
            while (true)
            {
                yield return null;

                for (int i = 0; i < groupsToCheck; i++)
                {
                    if (queueCamera.Count > 0)
                    {
                        CheckVisibility(eventsCamera[queueCamera.Dequeue()], Mode.Main);
                    }
                    else if (queueRearview.Count > 0)
                    {
                        CheckVisibility( eventsRearview[queueRearview.Dequeue()], Mode.Rearview );
                    }
                    else if (queueAdditional.Count > 0)
                        CheckVisibility(eventsAdditional[queueAdditional.Dequeue()], Mode.Additional);
                }
            }
        }

        /// <summary>
        /// Linear search by stored index; First throws if no controller has that index.
        /// </summary>
        private SphereCullingFromBundleController GetController(int index)
        {
            return controllers.First(s => s.index == index);
        }

        private enum Mode { Main, Rearview, Additional }

        /// <summary>
        /// Runs the occlusion test, then copies the held count for the event's camera kind into the
        /// applied count; both steps re-evaluate the controller's spawn state.
        /// </summary>
        private void CheckVisibility(CullingGroupEvent cullingEvent, Mode mode)
        {
            SphereCullingFromBundleController scc = GetController(cullingEvent.index);

            CheckCamerasVisibility(scc);

            if(mode == Mode.Main)
                scc.SetActive(true);
            if(mode == Mode.Rearview)
                scc.ForceActive(true);
            if(mode == Mode.Additional)
                scc.SetActiveAdditional(true);
        }

        /// <summary>
        /// With keepTrees, controllers are unoccluded and re-applied with their held main-camera
        /// count while groups and cameras stay registered. Without it, applied counts drop to zero,
        /// which unloads anything spawned, every culling group is disposed and all three camera
        /// lists are emptied.
        /// </summary>
        public void ClearSystem(bool keepTrees = false)
        {
            if( keepTrees )
            {
                foreach (SphereCullingFromBundleController controller in controllers)
                {
                    controller.SetOccluded(false);
                    controller.SetActive(true);
                }
            }
            else
            {
                ClearControllers();
                ClearCullingGroups();
                _cameras.Clear();
                _rearviews.Clear();
                _additionalCameras.Clear();
            }
        }

        /// <summary>
        /// Drops only the main cameras and their groups; rearview and additional registrations and
        /// their counts stay.
        /// </summary>
        public void ClearSystemPivotChanged()
        {
            foreach (SphereCullingFromBundleController controller in controllers)
            {
                // Zeroes each controller's applied main count and re-evaluates it.
                controller.ResetCameras();
            }

            foreach (CullingGroup group in cullingGroups)
            {
                group.Dispose();
            }

            cullingGroups.Clear();

            _cameras.Clear();
        }

        /// <summary>
        /// Resets all three applied counts on every controller, unloading what is spawned; held
        /// counts are left as they are.
        /// </summary>
        public void ClearControllers()
        {
            foreach( SphereCullingFromBundleController controller in controllers )
            {
                controller.Clear();
            }
        }

        /// <summary>
        /// Disposes every group so Unity stops sending its callbacks, then empties the lists.
        /// </summary>
        public void ClearCullingGroups()
        {
            foreach (CullingGroup group in cullingGroups)
            {
                group.Dispose();
            }

            foreach (CullingGroup group in rearviewGroups)
            {
                group.Dispose();
            }

            foreach (CullingGroup group in _additionalCamerasGroups)
            {
                group.Dispose();
            }

            cullingGroups.Clear();
            rearviewGroups.Clear();
            _additionalCamerasGroups.Clear();
        }

        private int layerMask;

        /// <summary>
        /// Stops all processing: Update returns early, the coroutine stops, and the queues and
        /// event maps are cleared and released. Culling groups, camera lists and controllers are
        /// left untouched.
        /// </summary>
        public void Close()
        {
            spheresToCheck.Clear();
            SpheresToCheckPerFrame = 0;
            closed = true;

            StopAllCoroutines();

            eventsCamera.Clear();
            eventsRearview.Clear();
            eventsAdditional.Clear();
            eventsCamera = null;
            eventsRearview = null;
            eventsAdditional = null;

            queueCamera.Clear();
            queueRearview.Clear();
            queueAdditional.Clear();
            queueCamera = null;
            queueRearview = null;
            queueAdditional = null;
        }
    }
}
