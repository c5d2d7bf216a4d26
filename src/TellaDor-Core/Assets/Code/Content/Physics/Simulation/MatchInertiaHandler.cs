/*
 * Points a vehicle's MatchInertia component at another vehicle's rigidbody and rescales that other
 * rigidbody's inertia tensor from the first vehicle's. Vehicles without the component are left
 * untouched. Update and OnFixedUpdate do nothing.
 */
using VehiclePhysics;
using TellaDor.Vehicles;

public class MatchInertiaHandler : IUserVehicleBehaviourDeprecated
{
    public static void Setup(VehicleBase vehicle, VehicleBase otherVehicle)
    {
        var matchInertia = vehicle.GetComponentInChildren<VehiclePhysics.Utility.MatchInertia>();
        if (matchInertia != null)
        {
            // isKinematic is forced false only while otherRigidbody is assigned, then restored to
            // its prior value.
            bool prevKinematic = vehicle.cachedRigidbody.isKinematic;
            vehicle.cachedRigidbody.isKinematic = false;
            matchInertia.otherRigidbody = otherVehicle.cachedRigidbody;
            vehicle.cachedRigidbody.isKinematic = prevKinematic;

            // The target is the other vehicle: its tensor is the one overwritten.
            Match(otherVehicle.cachedRigidbody, vehicle.cachedRigidbody, matchInertia.matchInertiaFactor);
        }
    }

    private static void Match(UnityEngine.Rigidbody toRigidbody, UnityEngine.Rigidbody fromRigidbody, float matchInertiaFactor)
    {
        // Keeps the target tensor's direction and sets its magnitude to from-magnitude × mass
        // ratio × factor, floored at √3 ≈ 1.732. For example, masses 1000 and 500 give a ratio of
        // 2, and a from-magnitude of 300 with factor 0.5 then gives 300.
        float toMassScale = (toRigidbody.mass / fromRigidbody.mass);
        float inertiaScalar = fromRigidbody.inertiaTensor.magnitude * toMassScale * matchInertiaFactor;
        toRigidbody.inertiaTensor = toRigidbody.inertiaTensor.normalized * UnityEngine.Mathf.Max(inertiaScalar, UnityEngine.Vector3.one.magnitude);
    }
    
    public void Update()
    {
    }

    public void OnFixedUpdate()
    {
    }
}
