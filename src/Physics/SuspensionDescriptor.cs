/*
 * Moves the front and rear suspension bones of the main vehicle's rig to follow the physics wheel
 * compression. Injection disables the component and subscribes to vehicle readiness. When the
 * vehicle is ready, it looks up the input and wheel interfaces and the two wheel indices, then
 * turns itself back on. Each frame, Update eases each bone's local Y toward its rest height plus a
 * scaled compression and tilts the rear bone.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using Zenject;

[DisallowMultipleComponent]
public class SuspensionDescriptor : BaseVehicleDescriptor {
	
	public Transform FrontBoneTransform;
	public Transform RearBoneTransform;
    [Range(0,1)]
	public float frontCompression;
    [Range(0,1)]
    public float rearCompression;	
	/// <summary>
	/// The rear tilt angle is this value times rearCompression.
	/// </summary>
	[Range(0,20)]
	public float maxCompressionAngle = 10;
	/// <summary>
	/// ratioF and ratioR scale compression into a bone offset; a negative value moves the bone the
	/// other way.
	/// </summary>
	[Range(-1,1)]
	public float ratioF;
	[Range(-1,1)]
	public float ratioR;

	private IVehicleService _vehicleService = null;
	private IVehicleInput _vehicleInput = null;
	private IWheels _wheels;
	private int _frontWheelIndex;
	private int _rearWheelIndex;
	private float _frontY;
	private float _rearY;

    public float debugRearCompression;
    public float debugFrontCompression;

	[Inject]
	void Resolve(IVehicleService vehicleService)
	{
		// Staying disabled until OnVehicle runs keeps Update from reading _wheels before it is
		// assigned.
		this.enabled = false;
		_vehicleService = vehicleService;
		_vehicleService.SubscribeVehicleReady(OnVehicle);
	}

	void Awake()
	{
		// The rest heights are read once, so each frame's offset is measured from the pose at
		// start-up.
		_frontY = FrontBoneTransform.localPosition.y;
		_rearY = RearBoneTransform.localPosition.y;
	}

	private void OnVehicle()
	{
        _vehicleInput = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
        _wheels = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IWheels>();
		// The first argument selects the axle, with 0 for the front wheel and 1 for the rear.
		_frontWheelIndex = _wheels.GetWheelIndex(0, VehicleBase.WheelPos.Default);
		_rearWheelIndex = _wheels.GetWheelIndex(1, VehicleBase.WheelPos.Default);
		this.enabled = true;
	}

	private void Update()
	{
		var frontWheelState = _wheels.WheelStates()[_frontWheelIndex];
		var rearWheelState = _wheels.WheelStates()[_rearWheelIndex];

        debugFrontCompression = frontWheelState.suspensionCompression;
        debugRearCompression = rearWheelState.suspensionCompression;

		// Example: a compression of 0.5 with ratioF of -0.4 gives a target of 0.2 below the rest
		// height.
		var frontValue = frontWheelState.suspensionCompression * ratioF;
		var rearValue = rearWheelState.suspensionCompression * ratioR;

		// At 60 fps this is 0.5, which closes half the gap each frame; below about 30 fps it
		// exceeds 1, and Lerp and Slerp clamp it, so the bone snaps to the target.
		var lerpSpeed = 30 * Time.deltaTime;

        var positionF = FrontBoneTransform.localPosition;
		FrontBoneTransform.localPosition =
            new Vector3(positionF.x, Mathf.Lerp(FrontBoneTransform.localPosition.y, _frontY + frontValue, lerpSpeed), positionF.z);

        var position = RearBoneTransform.localPosition;
        RearBoneTransform.localPosition =
            new Vector3(position.x, Mathf.Lerp(RearBoneTransform.localPosition.y, _rearY + rearValue, lerpSpeed), position.z);

        // This uses the inspector field rearCompression and not the wheel state; for example, 10 ×
        // 0.5 tilts the bone 5 degrees about X.
        var angle = maxCompressionAngle * rearCompression;
        RearBoneTransform.localRotation =
            Quaternion.Slerp(RearBoneTransform.localRotation, Quaternion.Euler(angle, 0, 0),lerpSpeed);
	}

	public override bool ValidateDescriptor()
	{
		return base.ValidateDescriptor();
	}

	void OnValidate()
	{
		if (!ValidateDescriptor())
		{
			Debug.LogError("Wheels Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
		}
	}
}
