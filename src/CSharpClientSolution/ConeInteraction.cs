/*
 * A traffic cone that falls over when the user's vehicle drives into it. While standing, the
 * cone's rigidbody is kinematic and its colliders are triggers. On the first contact from a
 * non-trigger collider on the P_UserVehicle layer, it collects the colliders of the vehicle and
 * its trailers and makes physics ignore them against the cone. It then turns on gravity and solid
 * colliders, throws the cone with the vehicle's velocity plus torque, and plays a collision sound.
 * A completed vehicle spawn puts the cone back in its start pose and restores collisions with the
 * stored colliders.
 */
using System.Collections.Generic;
using UnityEngine;

using VehicleDynamics;
using Zenject;
using TellaDor.Services.Audio;

public partial class ConeInteraction : MonoBehaviour {


    [Inject]
    void ResolveDependencies(IVehicleService vs, IGlobalAudioService _globalAudioService)
    {
        _vehicleService = vs;
        globalAudioService = _globalAudioService;

        _vehicleService.OnCompletedSpawn += VehicleService_OnCompletedSpawn;
    }

    private void VehicleService_OnCompletedSpawn()
    {
        knockedDown = ConeStatus.NORMAL;
        rb.isKinematic = true;
        rb.useGravity = false;

        // Restores the pose captured in Start.
        transform.position = originalPosition;
        transform.rotation = originalRotation;
        DisableColliders();

        // vehicleColliders is null until the cone has been knocked once. Here every pair set to be
        // ignored at the knock collides again.
        if (ObjectUtil.IsNotNull(vehicleColliders)) {
            foreach (Collider c in vehicleColliders) {
                foreach (Collider f in colliders) Physics.IgnoreCollision(c, f, false);
            }
        }
    }

    IVehicleService _vehicleService;
    protected IGlobalAudioService globalAudioService;
    public enum ConeStatus { NORMAL, KNOCKED, OFF }
    public ConeStatus knockedDown = ConeStatus.NORMAL;
    IVehicle _query;

    Rigidbody rb;

    Transform userVehicle;
    Transform myT;
    Collider[] colliders;
    List<Collider> vehicleColliders;

    RaycastHit hit;

    PlayingAudioId coneTouchSound = null;


    private void Start() {
        rb = gameObject.GetComponent<Rigidbody>();
        myT = transform;
        // Includes colliders on child objects. These are the ones switched between trigger and
        // solid.
        colliders = GetComponentsInChildren<Collider>();

        originalPosition = transform.position;
        originalRotation = transform.rotation;
    }

    private void OnTriggerEnter(Collider other) {

        // Trigger volumes of other objects never knock the cone.
        if (other.isTrigger)
            return;

        // Only a standing cone reacts, so a knocked cone ignores further contacts until the next
        // spawn reset.
        if (knockedDown != ConeStatus.NORMAL)
            return;

        if (LayerMask.LayerToName(other.gameObject.layer) == "P_UserVehicle") {

            userVehicle = other.transform;

            // The Rigidbody is searched on the collider's object, then its children, then its
            // parents. The first one found supplies the velocity below.
            Rigidbody rb2 = other.gameObject.GetComponent<Rigidbody>();

            if (ObjectUtil.IsNull(rb2))
                rb2 = other.gameObject.GetComponentInChildren<Rigidbody>();

            if (ObjectUtil.IsNull(rb2))
                rb2 = other.gameObject.GetComponentInParent<Rigidbody>();

            vehicleColliders = new List<Collider>();
            vehicleColliders.AddRange(rb2.gameObject.GetComponentsInChildren<Collider>());

            // Trailer colliders are added too, so an attached trailer does not strike the falling
            // cone.
            if (_vehicleService.Trailers.Length != 0) {
                for (int i = 0; i < _vehicleService.Trailers.Length; i++) 
                    vehicleColliders.AddRange(_vehicleService.Trailers[i].GetComponentsInVehicle<Collider>());

            }

            foreach (Collider c in vehicleColliders) {
                // With these pairs ignored, the cone can tumble once its colliders turn solid
                // without colliding with the vehicle.
                foreach (Collider f in colliders) Physics.IgnoreCollision(c, f, true);
            }

            rb.isKinematic = false;
            rb.useGravity = true;
            EnableColliders();
            // A vehicle moving at 10 m/s sends the cone off at 15 m/s in the same direction.
            rb.velocity = rb2.velocity * 1.5f;
            // Two torques of magnitude 20, along the vehicle's right and forward axes, make the
            // cone spin as it flies.
            rb.AddRelativeTorque(userVehicle.right * 20);
            rb.AddRelativeTorque(userVehicle.forward * 20);


            // The sound plays on the main vehicle's model, not on the cone.
            coneTouchSound = globalAudioService.PlayEvent(AudioConstants.Event.Collision_Low, _vehicleService.MainVehicle.Model3D);

            knockedDown = ConeStatus.KNOCKED;
        }
    }

    private void DisableColliders() {
        // As triggers, the colliders only detect the vehicle and do not block it.
        foreach (Collider c in colliders)
            c.isTrigger = true;
    }

    private void EnableColliders() {
        foreach (Collider c in colliders)
            c.isTrigger = false;

    }

}
