/*
 * Wraps the rearmost wheel loader control on a vehicle as a ripper, taking all its behaviour from
 * the wheel loader wrapper base.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class Ripper: WheelLoaderWrapperBase, IRipper
	{
		public static Ripper CreateIfRipper(Vehicle vehicle)
		{
			WheelLoaderControl backLoaderControl = GetBackWheelLoader(vehicle.VehicleBase);
			if ( backLoaderControl != null)
			{
				var engine = vehicle.GetInteriorComponent<IEngine>();
				return new Ripper (backLoaderControl, engine);
			}
			else
				return null;
		}

		/// <summary>
		/// Uses the same scan as the front search, but keeps the boom joint with the smallest local
		/// z. For example, z=2.5 and z=-1.8 select -1.8. With only one loader, the front and rear
		/// searches return the same control.
		/// </summary>
		private static WheelLoaderControl GetBackWheelLoader(VehicleBase vehicleBase)
		{
			WheelLoaderControl backLoaderControl = null;
			// Starts at +infinity, so the first loader's finite z always replaces it.
			float minZ = Mathf.Infinity;
			foreach (WheelLoaderControl w in vehicleBase.GetComponentsInChildren<WheelLoaderControl>(true))
			{
				var liftJoint = w.boomJoint.transform;
				var localPosition = vehicleBase.transform.InverseTransformPoint( liftJoint.position);
				if(localPosition.z < minZ)
				{
					minZ = localPosition.z;
					backLoaderControl = w;
				}
			} 
			return backLoaderControl;
		}

		private Ripper(WheelLoaderControl wheelLoaderControl, IEngine engine): base(wheelLoaderControl, engine)
		{
		}
	}
}
