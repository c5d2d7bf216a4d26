/*
 * Adapts an excavator control so that swing, boom, stick, bucket and sideshift inputs reach it
 * only while the engine works and the arm is enabled. It also exposes each joint's position value
 * and transform. The factory only checks that the control exists and returns an unbound instance.
 * SetVehicle then fetches the control and the engine, and it must run before any setter or getter,
 * because they all dereference those fields. Enabled mutes all five inputs at once, as the backhoe
 * does when switching seats.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Excavator: IVehicleReliant, IExcavator
	{
		/// <summary>
		/// Defaults to true. While it is false, every input setter writes 0.
		/// </summary>
		private bool enabled = true;
		private ExcavatorControl excavatorControl;
		private IEngine engine;

		/// <summary>
		/// Returns null when the vehicle base has no ExcavatorControl.
		/// </summary>
		public static Excavator CreateIfExcavator(Vehicle vehicle)
		{
			ExcavatorControl excavatorControl = vehicle.VehicleBase.GetComponent<ExcavatorControl>();
			if (excavatorControl != null)
			{
				return new Excavator ();
			}
			else
				return null;
		}

		#region IVehicleReliant implementation

		public void SetVehicle (Vehicle vehicle)
		{
			excavatorControl = vehicle.VehicleBase.GetComponent<ExcavatorControl>();
			Assert.IsNotNull(excavatorControl);
			engine = vehicle.GetInteriorComponent<IEngine>();
		}

		#endregion


		public void SetSwingInput (float input)
		{
			// If the engine is off or the arm is disabled, 0 is written instead of skipping the
			// write, so an earlier nonzero input is cleared.
			excavatorControl.swingInput = (IsOn() && enabled)? input: 0;
		}

		public void SetBoomInput (float input)
		{
			excavatorControl.boomInput = (IsOn() && enabled)? input: 0;
		}

		public void SetStickInput (float input)
		{
			excavatorControl.stickInput = (IsOn() && enabled)? input: 0;
		}

		public void SetBucketInput (float input)
		{
			excavatorControl.bucketInput = (IsOn() && enabled)? input: 0;
		}

		public void SetSideshiftInput (float input)
		{
			excavatorControl.sideshiftInput = (IsOn() && enabled)? input: 0;
		}

		private bool IsOn()
		{
			// Uses the engine found in SetVehicle.
			return engine.IsWorking();
		}

		#region IExcavator implementation

		public float BoomPosition
		{
			get
			{
				return excavatorControl.boomPosition;
			}
		}


		public float StickPosition
		{
			get
			{
				return excavatorControl.stickPosition;
			}
		}


		public float BucketPosition
		{
			get
			{
				return excavatorControl.bucketPosition;
			}
		}


		public float SideshiftPosition
		{
			get
			{
				return excavatorControl.sideshiftPosition;
			}
		}


		public float SwingPosition
		{
			get
			{
				return excavatorControl.swingPosition;
			}
		}


		public Quaternion SwingLocalRotation
		{
			get
			{
					return excavatorControl.swingJoint.transform.localRotation;
			}
		}


		public Quaternion BoomLocalRotation
		{
			get
			{		
					return excavatorControl.boomJoint.transform.localRotation;
			}

		}

		public Quaternion StickLocalRotation
		{
			get
			{
					return excavatorControl.stickJoint.transform.localRotation;
			}

		}

		public Quaternion BucketLocalRotation
		{
			get
			{
					return excavatorControl.bucketJoint.transform.localRotation;
			}
		}

		public Quaternion SideshiftLocalRotation
		{
			get
			{	
					return excavatorControl.sideshiftJoint.transform.localRotation;
			}
		}
		/// <summary>
		/// This position is relative to the sideshift joint's parent. SideshiftWorldPosition gives
		/// the same point in world space.
		/// </summary>
		public UnityEngine.Vector3 SideshiftLocalPosition
		{
			get
			{	
				return excavatorControl.sideshiftJoint.transform.localPosition;
			}
		}
		public UnityEngine.Vector3 SideshiftWorldPosition
		{
			get
			{	
				return excavatorControl.sideshiftJoint.transform.position;
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		#endregion
	}
}
