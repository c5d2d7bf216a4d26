/*
 * Machinery variant for loaders, dumpers, excavators, backhoes and bulldozers. Once the base
 * physics exists it caches whichever WheelLoaderControl, DumperControl and ExcavatorControl the
 * physics carries, and these decide where the cargo, the front and back containers and the camera
 * pivot attach. Transmission is set only when the serialized settings include a gearbox, driver
 * aids are off, and stalling depends on canStall and the gearbox type. EnablePhysics activates the
 * vehicle, moves wheel colliders to a named layer and clears isKinematic and sets PhysicsEnabled
 * only after a one-second coroutine wait.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

namespace TellaDor.Vehicles
{
	public class UserVehicleMachinery : UserVehicleMotor
    {
		/// <summary>
		/// If NameToLayer cannot find this name it returns -1, and ChangeWheelsLayer then leaves
		/// the wheels on their current layer.
		/// </summary>
		public string mqWheelLayer = "P_MaqSimWheel";
		
        WheelLoaderControl				wheelLoaderControl;
        WheelLoaderControl[]			wheelLoaderArray;
		DumperControl					dumperControl;
		ExcavatorControl				excavatorControl;

        [Inject] private ICoroutineService coroutineService;

        protected override void InstantiatePhysics(Transform p)
        {
            base.InstantiatePhysics(p);
            // GetComponent looks only at the physics root, while the array also gathers loader
            // controls on children, including inactive ones; a bulldozer is recognized from that
            // array alone.
            wheelLoaderControl = vehiclePhysics.GetComponent<WheelLoaderControl>();
            wheelLoaderArray = vehiclePhysics.GetComponentsInChildren<WheelLoaderControl>(true);
            dumperControl = vehiclePhysics.GetComponent<DumperControl>();
            excavatorControl = vehiclePhysics.GetComponent<ExcavatorControl>();
        }

        protected override void InstantiateCargo(Transform p)
        {
            base.InstantiateCargo(CargoPivot());
        }

        /// <summary>
        /// Checked in this order, so a backhoe that has both a loader and an excavator puts its
        /// cargo on the loader bucket; with no control the base receives null.
        /// </summary>
        private Transform CargoPivot()
        {
            if (wheelLoaderControl != null) return wheelLoaderControl.bucketJoint.transform;
            if (dumperControl != null) return dumperControl.dumpBodyJoint.transform;
            if (excavatorControl != null) return excavatorControl.bucketJoint.transform;
            return null;
        }

        /// <summary>
        /// Order matters: the backhoe test needs both controls and so comes before the
        /// single-control tests, and the bulldozer test is reached only when no control sits on the
        /// physics root. When nothing matches, no containers are attached.
        /// </summary>
        protected override void InstantiateGadgets(Transform p)
        {
            if (IsBackhoe())
            {
                var frontContainer = motorVehicleFactory.InstantiateFrontContainer();
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelLoaderControl.bucketJoint.transform, frontContainer.transform);
				var backContainer = motorVehicleFactory.InstantiateBackContainer();
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(excavatorControl.bucketJoint.transform, backContainer.transform);
            }
            else if (IsWheelLoader())
            {
				var frontContainer = motorVehicleFactory.InstantiateFrontContainer();
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelLoaderControl.bucketJoint.transform, frontContainer.transform);
            }
            else if (IsDumper())
            {
				var frontContainer = motorVehicleFactory.InstantiateFrontContainer();
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(dumperControl.dumpBodyJoint.transform, frontContainer.transform);
            }
            else if (IsExcavator())
            {
				var frontContainer = motorVehicleFactory.InstantiateFrontContainer();
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(excavatorControl.bucketJoint.transform, frontContainer.transform);
            }
            else if (IsBulldozer())
            {
				var frontContainer = motorVehicleFactory.InstantiateFrontContainer();
				var frontTransform = GetFrontBucketInWheelLoaderArray();
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(frontTransform, frontContainer.transform);
				var backContainer = motorVehicleFactory.InstantiateBackContainer();
				var backTransform = GetBackBucketInWheelLoaderArray();
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(backTransform, backContainer.transform);
            }
        }

        private bool IsBackhoe()
        {
            return wheelLoaderControl != null && excavatorControl != null;
        }

        private bool IsDumper()
        {
            return dumperControl != null;
        }

        private bool IsExcavator()
        {
            return excavatorControl != null;
        }

        private bool IsWheelLoader()
        {
            return wheelLoaderControl != null;
        }

        private bool IsBulldozer()
        {
            // Exactly two loader controls in the hierarchy, for example a front blade and a rear
            // ripper, mark a bulldozer; one or three do not.
            return wheelLoaderArray.Length == 2;
        }

        /// <summary>
        /// Picks the bucket with the largest z in the physics transform's local space, the
        /// frontmost along its forward axis. With buckets at z 2.5 and -3.0 it returns the 2.5 one;
        /// on a tie the first one found stays, and an empty array gives null.
        /// </summary>
        private Transform GetFrontBucketInWheelLoaderArray()
        {
            Transform frontBucketTransform = null;
            var maxSize = float.NegativeInfinity;
            foreach (var wheelLoaderController in wheelLoaderArray)
            {
                var bucketTransform = wheelLoaderController.bucketJoint.transform;
                var frontBucketPosition = vehiclePhysics.transform.InverseTransformPoint(bucketTransform.position);
                if (frontBucketPosition.z > maxSize)
                {
                    maxSize = frontBucketPosition.z;
                    frontBucketTransform = bucketTransform;
                }
            }
            return frontBucketTransform;
        }

        /// <summary>
        /// Mirror of the front search: smallest local z wins, so with z 2.5 and -3.0 the -3.0
        /// bucket is the back one.
        /// </summary>
        private Transform GetBackBucketInWheelLoaderArray()
        {
            Transform backBucketTransform = null;
            var minSize = float.PositiveInfinity;
            foreach (var wheelLoaderController in wheelLoaderArray)
            {
                var bucketTransform = wheelLoaderController.bucketJoint.transform;
                var backBucketPosition = vehiclePhysics.transform.InverseTransformPoint(bucketTransform.position);
                if (backBucketPosition.z < minSize)
                {
                    minSize = backBucketPosition.z;
                    backBucketTransform = bucketTransform;
                }
            }
            return backBucketTransform;
        }

        protected override void InstantiateCameraPivot(Transform p)
        {
            var excavatorDescriptor = Model3D.GetComponent<ExcavatorDescriptor>();
            if (excavatorDescriptor != null)
            {
                // The pivot moves under the swing axis only when the model has an
                // ExcavatorDescriptor and the physics an ExcavatorControl; otherwise the given
                // parent stays.
                p = excavatorControl != null ? excavatorDescriptor.swingAxis : p;
            }
            base.InstantiateCameraPivot(p);
        }

        protected override void ApplySerializedSettings()
        {
            base.ApplySerializedSettings();

            // Runs after the base settings. Stalling is disabled only when canStall is false and
            // the gearbox is automatic; for example canStall false with a manual gearbox still
            // gives CanStall true.
            var automaticGearboxAndStallingEngine = !serializedSettings.canStall &&
                                                    parsedSettings.gearboxType == Gearbox.Type.Automatic;
            var stalling = !automaticGearboxAndStallingEngine;
            var iEngine = dynamics.GetInteriorComponent<IEngine>();
            iEngine.CanStall = stalling;
        }

        /// <summary>
        /// Replaces the motor version, so skin, load and embedded systems are not set, and without
        /// hasGearbox the transmission keeps its existing setup.
        /// </summary>
        protected override void ApplyParsedSettings()
        {
            if (serializedSettings.hasGearbox)
            {
                SetTransmission();
            }
            SetAids(hasAbs: false, hasAsr: false, hasEsp: false);
        }

        public override void EnablePhysics()
        {
            // Activation, contact processing, the dependency refresh and the wheel layer change
            // take effect at once; the rigidbody waits for the coroutine.
            SetActive(true);
            vehiclePhysics.disableContactProcessing = false;
            dynamics.RefreshInternalDependencies();
            coroutineService.StartCoroutine(this, DelayEnablingRigidbody());
            ChangeWheelsLayer();
        }

        /// <summary>
        /// Run through the coroutine service with this vehicle as owner; after one second it clears
        /// isKinematic and only then reports PhysicsEnabled.
        /// </summary>
        IEnumerator<float> DelayEnablingRigidbody()
        {
            yield return CoroutineUtils.WaitForSeconds(1f);
            vehiclePhysics.cachedRigidbody.isKinematic = false;
            PhysicsEnabled = true;
        }

        void ChangeWheelsLayer()
        {
            int layer = LayerMask.NameToLayer(mqWheelLayer);
            if (layer < 0) return;

            VehicleBase.WheelState[] states = vehiclePhysics.wheelState;
            foreach (var t in states)
            {
                // Each wheel collider's GameObject is moved, not the wheel states themselves.
                t.wheelCol.gameObject.layer = layer;
            }
        }

        /// <summary>
        /// Setting parent in Unity keeps the world pose, so the old local position and rotation are
        /// saved and reapplied to keep the same offset relative to the camera target.
        /// </summary>
        public override void AddChild(Transform t)
        {
            var localPosition = t.localPosition;
            var localRotation = t.localRotation;
            t.parent = vehicleIntegration.cameraTarget.transform;
            t.localPosition = localPosition;
            t.localRotation = localRotation;
        }
    }
}
