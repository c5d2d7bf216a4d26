using UnityEngine;

/// <summary>
/// Resolves references on Vehicule and Trailer
/// </summary>
public class TruckTrailerSolver : MonoBehaviour {

    /// <summary>
    /// Truck Vehicule
    /// </summary>
    public VehicleDynamics.MotorVehicle truck;
    /// <summary>
    /// Second Vehicule (trailer or semi trailer
    /// </summary>
    public VehicleDynamics.Trailer trailer;

    /// <summary>
    /// Unassigned fields fall back to the first object found of each type; they are linked in
    /// Start, after all Awake calls.
    /// </summary>
    void Awake()
    {
        if ( truck == null )
            truck = FindObjectOfType<VehicleDynamics.MotorVehicle>();

        if ( trailer == null )
            trailer = FindObjectOfType<VehicleDynamics.Trailer>();
    }

    void Start()
    {
        truck.SetVehicleBehind(trailer);
    }
}
