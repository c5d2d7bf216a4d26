/*
 * Adapts the wheel loader control on the vehicle base. Boom and bucket inputs are gated on engine
 * state and two enable flags. Joint rotations and positions are exposed as read-only values. The
 * factory reads the control from the base object itself, not from its children.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class WheelLoader: IWheelLoader
	{
		/// <summary>
		/// Clearing armEnabled zeros both boom and bucket input; bucketEnabled affects only the
		/// bucket.
		/// </summary>
		private bool armEnabled = true;
		private bool bucketEnabled = true;
		private WheelLoaderControl wheelLoaderControl;
		private IEngine engine;

		public static WheelLoader CreateIfWheelLoader(Vehicle vehicle)
		{
			WheelLoaderControl frontLoaderControl = vehicle.VehicleBase.GetComponent<WheelLoaderControl>();
			if ( frontLoaderControl != null)
			{
				var engine = vehicle.GetInteriorComponent<IEngine>();
				return new WheelLoader (frontLoaderControl, engine);
			}
			else
				return null;
		}

		private WheelLoader(WheelLoaderControl wheelLoaderControl, IEngine engine)
		{
			this.engine = engine;
			this.wheelLoaderControl = wheelLoaderControl;
		}

		#region WheelLoaderBase implementation

		public Quaternion BoomLocalRotation
		{
			get
			{
				return wheelLoaderControl.boomJoint.transform.localRotation;
			}
		}

		public Quaternion BucketLocalRotation
		{
			get
			{
				return wheelLoaderControl.bucketJoint.transform.localRotation;
			}
		}

		public Quaternion SteeringLocalRotation
		{
			get
			{
				return wheelLoaderControl.steeringJoint.transform.localRotation;
			}
		}
			
		public void SetBoomInput(float input)
		{
			// Writes 0 instead of skipping, so a stored boom input is cleared once the engine
			// stops or the arm is disabled.
			wheelLoaderControl.boomInput = (engine.IsWorking() && armEnabled)? input: 0f;
		}

		public void SetBucketInput(float input)
		{
			// All three conditions are needed; e.g. with the arm enabled but the bucket disabled,
			// 0 is still written.
			wheelLoaderControl.bucketInput = (engine.IsWorking() && armEnabled && bucketEnabled)? input: 0f;
		}
			
		public float BoomPosition
		{
			get
			{
				return wheelLoaderControl.boomPosition;
			}
		}

		public float BucketPosition
		{
			get
			{
				return wheelLoaderControl.bucketPosition;
			}
		}

		public bool ArmEnabled
		{
			get
			{
				return armEnabled;
			}
			set
			{
				armEnabled = value;
			}
		}

		public bool BucketEnabled
		{
			get
			{
				return bucketEnabled;
			}
			set
			{
				bucketEnabled = value;
			}
		}
		#endregion
	}
}
