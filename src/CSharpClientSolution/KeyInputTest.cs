using UnityEngine;

using VehicleDynamics;

public class KeyInputTest : MonoBehaviour
{
    IIgnitionController ignitionController;
    public IgnitionState keystate;

    Vehicle vehicle;

    void Awake()
    {
        vehicle = GetComponent<Vehicle>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Fetched in Start, after Awake has cached the Vehicle.
        ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplies the inspector's key state every frame.
        ignitionController.SetKeyStatus(keystate);
    }
}
