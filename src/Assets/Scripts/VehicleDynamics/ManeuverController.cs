/*
 * Pushes the vehicle forward or backward each physics step with a force that shrinks as speed
 * rises, scaled by an input in [-1, 1]. No force is applied while the kickstand is mounted.
 * SetVehicle must run before the first FixedUpdate, because both the vehicle and the kickstand are
 * read there.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
	public class ManeuverController : MonoBehaviour, IVehicleReliant, IManeuver
	{
		[SerializeField]
		private float slope = -5;
		[SerializeField]
		private float maxForce = 10;
		/// <summary>
		/// This is 5 km/h converted to m/s, about 1.389.
		/// </summary>
		[SerializeField]
		private float maxSpeed = 5f * 1000 / 3600;
		[Range(-1, 1)]
		public float input;
		private VehiclePhysics.VehicleBase vehicle;
		private IKickstand kickstand;

		public float Input
		{
			get
			{
				return input;
			}
		}

		public float RawForce
		{
			get; private set;
		} 
		public Vector3 ResultForce
		{
			get; private set;
		} 

		public void FixedUpdate()
		{
			if(kickstand.IsMounted)
			{
				RawForce = 0;
				ResultForce = Vector3.zero;
			}
			else
			{
				float speed = vehicle.speed;
				RawForce = GetForce(speed);
				// AddRelativeForce works in the body's local frame, so the push is along the
				// vehicle's own forward axis, and the sign of input picks the direction.
				ResultForce = RawForce * input * Vector3.forward;
				vehicle.cachedRigidbody.AddRelativeForce(ResultForce);
			}
		}
		/// <summary>
		/// Uses a line with the given slope that crosses zero at maxSpeed, capped at maxForce. With
		/// the defaults the intercept is 5 × 1.389 ≈ 6.94, so speed 0 gives 6.94, speed 1.389 gives
		/// 0, and speed 2 gives -3.06, which pushes against the input.
		/// </summary>
		public float GetForce(float speed)
		{
			float localSlope = slope;
			float localIntercept = -slope * maxSpeed;
			float force = localSlope * speed + localIntercept;
			force = Mathf.Min(maxForce, force);
			return force;
		}

		public void SetInput(float input)
		{
			this.input = input;
		}

		#region IVehicleReliant implementation

		public void SetVehicle (Vehicle v)
		{
			vehicle = v.VehicleBase;
			kickstand = v.GetInteriorComponent<IKickstand>();
		}

		#endregion
	}

}
