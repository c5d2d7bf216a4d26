/*
 * Keeps each wheel's visible spin and steering matched across the network. The authoritative
 * instance reads angular position, angular velocity and steer angle from every physics wheel on
 * each network update. It sends them as one command per wheel, followed by a command that closes
 * the batch with the sender's level time, and the server relays each command to clients as an RPC.
 * Other clients store each closed batch as a timestamped snapshot on a stack. In FixedUpdate they
 * play back between two snapshots, a fixed delay behind the sender's clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;
using Debug = UnityEngine.Debug;
using VehiclePhysics;
using UnityEngine.Assertions;

public class VehicleWheelSync : NetAuthorityBehaviour
{
	[Inject] VehicleDynamics.IVehicleService vehicleService;

	[Serializable]
	public class GraphicWheelWithPhysics
	{
		public Transform graphicWheel;
		public VPWheelCollider physicWheel;

		public GraphicWheelWithPhysics(Transform graphicWheel)
		{
			this.graphicWheel = graphicWheel;
		}
	}
	[Serializable]
	struct WheelPackage
	{
		[SerializeField]
		public int Index { get; set; }
		public float AngularPosition { get; set; }
		public float AngularVelocity { get; set; }
		public float SteerAngle { get; set; }

		public WheelPackage(int index, float angularPosition, float angularVelocity, float steerAngle)
		{
			Index = index;
			AngularPosition = angularPosition;
			AngularVelocity = angularVelocity;
			SteerAngle = steerAngle;
		}
	}
	private float SyncTime { get; set; }
	/// <summary>
	/// The two snapshots currently being played back: steering blends from fromPackage to
	/// toPackage, and spin is extrapolated from fromPackage.
	/// </summary>
	InterpolationPackage fromPackage, toPackage;
	/// <summary>
	/// Starts false and is only set true by the first closing RPC on a non-authority client, so
	/// that batch is dropped and recording begins with the next one.
	/// </summary>
	bool newPackage;
	bool initialized;
	bool interpolating;
	/// <summary>
	/// If the two snapshots being blended are more than this many seconds apart, ChangePackage
	/// jumps to a newer pair and resets the clock.
	/// </summary>
	const float MaxDelay = 0.5f;


	public List<GraphicWheelWithPhysics> wheels = new List<GraphicWheelWithPhysics>();
	List<WheelPackage> tempPackages = new List<WheelPackage>();
	Stack<InterpolationPackage> timeLine = new Stack<InterpolationPackage>();

	/// <summary>
	/// Playback runs this many seconds behind the sender's timestamps.
	/// </summary>
	float delay = 0.33f;

	/// <summary>
	/// Sizes tempPackages to one slot per wheel so RPCs can write by index. Without a vehicle
	/// service, sending starts at once.
	/// </summary>
	protected override void NetStart()
	{
		for (int i = 0; i < wheels.Count; i++)
		{
			tempPackages.Add(new WheelPackage());
		}

		if (ObjectUtil.IsNotNull(vehicleService))
		{
			vehicleService.SubscribeVehicleReady(OnReady);
		}
        else
        {
			initialized = true;
        }
	}

	/// <summary>
	/// Runs at most once. Wheels are matched by transform first, then by index if any wheel is
	/// still unmatched.
	/// </summary>
	private void OnReady()
    {
		VehicleBase controller = GetComponentInParent<VehicleBase>();
		if (ObjectUtil.IsNull(controller) || initialized)
			return;

		MainFillPhysicsWheels(controller);

		AlternativeFillPhysicsWheels(controller);

		initialized = true;

	}
	private void MainFillPhysicsWheels(VehicleBase controller)
    {
        foreach (var graphicWheel in wheels)
        {
			foreach (var controllerWheel in controller.wheelState)
			{
				if (controllerWheel.wheelCol.wheelTransform == graphicWheel.graphicWheel)
					graphicWheel.physicWheel = controllerWheel.wheelCol;
			}
        }
	}
	/// <summary>
	/// Index fallback: this relies on wheels being in the same order as controller.wheelState.
	/// </summary>
	private void AlternativeFillPhysicsWheels(VehicleBase controller)
    {
        if (wheels.Any(w => w.physicWheel == null))
        {
			Assert.IsTrue(wheels.Count == controller.wheelCount);
			for (int i = 0; i < wheels.Count; i++)
			{
				wheels[i].physicWheel = controller.wheelState[i].wheelCol;
			}
        }
    }

    protected override void NetUpdate()
	{
		if (initialized)
		{
			SendWheels(Time.timeSinceLevelLoad);
		}
    }

	protected virtual void SendWheels(float timeStamp)
	{
		for (int i = 0; i < wheels.Count; i++)
		{
			var wheel = wheels[i].physicWheel;
			CmdSendWheel(i, wheel.angularPosition, wheel.angularVelocity, wheel.steerAngle);
		}

		CmdFinishStream(timeStamp);
	}

	[Command(channel = 4)]
	protected void CmdSendWheel(int i, float angularPosition, float angularVelocity, float steerAngle)
	{
		RpcReceiveWheel(i, angularPosition, angularVelocity, steerAngle);
	}

	[ClientRpc(channel = 4)]
	void RpcReceiveWheel(int i, float angularPosition, float angularVelocity, float steerAngle)
	{
		if (!CanStartInterpolation() || hasAuthority || tempPackages.Count <= i)
			return;
		tempPackages[i] = new WheelPackage(i, angularPosition, angularVelocity, steerAngle);
	}

	[Command(channel = 4)]
	protected void CmdFinishStream(float timeStamp)
	{
		RpcFinishStream(timeStamp);
	}

	[ClientRpc(channel = 4)]
	void RpcFinishStream(float timeStamp)
	{
		if (hasAuthority)
			return;

		if (!CanStartInterpolation())
		{
			newPackage = true;
			return;
		}
		InterpolationPackage package = new InterpolationPackage();
		package.timeStamp = timeStamp;
		package.packages = new List<WheelPackage>(tempPackages);
		timeLine.Push(package);
		StartInterpolation();
	}
	bool CanStartInterpolation()
	{
		return (initialized || !hasAuthority) && newPackage;
	}
	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
	/// </summary>
	void FixedUpdate()
	{
		if (hasAuthority)
			return;

		SyncTime += Time.deltaTime;
		deltaSyncTime += Time.deltaTime;
		Interpolate();
	}

	class InterpolationPackage
	{
		public float timeStamp = 0;
		public List<WheelPackage> packages = new List<WheelPackage>();
	}


	/// <summary>
	/// The stack is last-in-first-out, so the first pop is the newest snapshot. Playback starts one
	/// delay before the older snapshot's timestamp.
	/// </summary>
	void StartInterpolation()
	{
		if (interpolating)
			return;
		if (timeLine.Count < 2)
			return;

		toPackage = timeLine.Pop();
		fromPackage = timeLine.Pop();
		SyncTime = fromPackage.timeStamp - delay;
		deltaSyncTime = 0;
		interpolating = true;
	}

	/// <summary>
	/// Once playback passes toPackage, it stops if no snapshot is waiting. Otherwise it advances to
	/// the newest snapshot, carries the overshoot into deltaSyncTime, and discards the rest of the
	/// stack.
	/// </summary>
	void ChangePackage()
	{

		var diff = SyncTime - toPackage.timeStamp;
		// Stopping here lets the next closing RPC restart playback through StartInterpolation once
		// two snapshots are stored.
		if (diff > 0 && ModestTree.LinqExtensions.IsEmpty(timeLine))
		{
			interpolating = false;
		}
		else if (diff > 0 && Math.Abs(timeLine.Peek().timeStamp - toPackage.timeStamp) > Single.Epsilon)
		{
			deltaSyncTime = diff;
			fromPackage = toPackage;
			toPackage = timeLine.Pop();

			if (toPackage.timeStamp - fromPackage.timeStamp > MaxDelay && timeLine.Count > 0)
			{
				fromPackage = timeLine.Pop();
				SyncTime = fromPackage.timeStamp - delay;
			}

			timeLine.Clear();
		}
	}
	float deltaSyncTime;
	/// <summary>
	/// Fraction of the way between the snapshots, e.g. from 1.0 s to 1.2 s with deltaSyncTime 0.05
	/// gives 0.25. Mathf.Lerp clamps this to 0..1.
	/// </summary>
	float GetStep()
	{
		var interpolationTime = toPackage.timeStamp - fromPackage.timeStamp;
		return deltaSyncTime / (interpolationTime);
	}

	void Interpolate()
	{
		if (!interpolating)
			return;
		ChangePackage();

		float step = GetStep();
		for (int i = 0; i < wheels.Count; i++)
		{
			float steerAngle = Mathf.Lerp(fromPackage.packages[i].SteerAngle, toPackage.packages[i].SteerAngle, step);
			SetWheelTransform(i, fromPackage.packages[i].AngularPosition, fromPackage.packages[i].AngularVelocity, steerAngle, SyncTime - fromPackage.timeStamp);
		}
	}
	const float pi2 = 2 * Mathf.PI;
	void SetWheelTransform(int index, float angPos, float angSpeed, float steerAngle, float t)
	{
		// For example, angPos 1 rad, angSpeed 10 rad/s and t 0.1 s give 2 rad, about 114.6
		// degrees. A negative t at the start of playback can give a negative remainder.
		var position = (angPos + angSpeed * t) % pi2;
		position = position * Mathf.Rad2Deg;
		wheels[index].graphicWheel.localRotation = Quaternion.Euler(position, steerAngle, 0);
	}

    protected override bool ShouldAddBehaviour()
    {
		// Applies only to objects with a WheelsDescriptor and no MotorbikeWheelDescriptor.
		return ObjectUtil.IsNotNull(GetComponent<WheelsDescriptor>()) && ObjectUtil.IsNull(GetComponent<MotorbikeWheelDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
	{
		WheelsDescriptor wheelsDescriptor = GetComponent<WheelsDescriptor>();
		if (ObjectUtil.IsNull(wheelsDescriptor))
			return;
		// Wheels are added left, right, then unique for each axle. This order sets the index used
		// in every RPC and in the index fallback.
		foreach (var axle in wheelsDescriptor.axles)
		{
			if (axle.leftWheel.wheel != null)
			{
				wheels.Add(new GraphicWheelWithPhysics(axle.leftWheel.wheel.transform));
				NetGameObjectUtils.AddNetChild(gameObject, axle.leftWheel.wheel.gameObject);
			}

			if (axle.rightWheel.wheel != null)
			{
				wheels.Add(new GraphicWheelWithPhysics(axle.rightWheel.wheel.transform));
				NetGameObjectUtils.AddNetChild(gameObject, axle.rightWheel.wheel.gameObject);
			}
			if (axle.uniqueWheel.wheel != null)
			{
				wheels.Add(new GraphicWheelWithPhysics(axle.uniqueWheel.wheel.transform));
				NetGameObjectUtils.AddNetChild(gameObject, axle.uniqueWheel.wheel.gameObject);
			}
		}
	}

	protected override void DefaultConfiguration()
	{
		sendRate = 6;
	}
}
