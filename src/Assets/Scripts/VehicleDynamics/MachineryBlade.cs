/*
 * Exposes the forwardmost wheel loader control on a vehicle as a blade. It reuses the wheel loader
 * wrapper base and reports its lift and tilt positions as boom and bucket positions.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class MachineryBlade: WheelLoaderWrapperBase, IMachineryBlade
	{
		public static MachineryBlade CreateIfMachineryBlade(Vehicle vehicle)
		{
			WheelLoaderControl frontLoaderControl = GetFrontWheelLoader(vehicle.VehicleBase);
			if ( frontLoaderControl != null)
			{
				var engine = vehicle.GetInteriorComponent<IEngine>();
				return new MachineryBlade (frontLoaderControl, engine);
			}
			else
				return null;
		}

		/// <summary>
		/// Checks every WheelLoaderControl under the base, inactive ones included, and keeps the
		/// one whose boom joint has the largest local z. For example, joints at z=2.5 and z=-1.8
		/// select the 2.5 one. Returns null when there are none.
		/// </summary>
		private static WheelLoaderControl GetFrontWheelLoader(VehicleBase vehicleBase)
		{
			WheelLoaderControl frontLoaderControl = null;
			float minZ = Mathf.NegativeInfinity;
			foreach (WheelLoaderControl w in vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true))
			{
				var liftJoint = w.boomJoint.transform;
				var localPosition = vehicleBase.transform.InverseTransformPoint( liftJoint.position);
				if(localPosition.z > minZ)
				{
					minZ = localPosition.z;
					frontLoaderControl = w;
				}
			} 
			return frontLoaderControl;
		}
		public MachineryBlade(WheelLoaderControl backLoaderControl, IEngine engine) :base (backLoaderControl, engine)
		{
		}
		#region IMachineryBlade implementation

		public float BoomPosition
		{
			get
			{
				return LiftPosition;
			}
		}

		public float BucketPosition
		{
			get
			{
				return TiltPosition;
			}
		}

		#endregion
	}
}
