using TellaDor;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class MotorbikeDriverCameraPivotBehaviour : MonoBehaviour
{
    IMotorcycleLean leanController;
    IVehicleService vehicleService;
    public float bodyMaxLean = 17.0f;

    void Awake()
    {
        enabled = false;
        /* We cannot simply Dsable it because we need its existance to keep the Start Order
         * from the Script Execution order. If we disable it we force Start to be called after awake and we need it to be called
         * after ReplaySerivce has been called.
         */
    }

    [Inject]
    private void Resolve(IVehicleService vehicleService)
    {
        this.vehicleService = vehicleService;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        enabled = true;
        leanController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IMotorcycleLean>();
    }

    void Update()
    {
        var currentRotation = transform.localRotation.eulerAngles;
        var leanInput = leanController.LeanInput;	//leanController.LeanAngle == 0... this is for a lever
		currentRotation.z = -leanInput * bodyMaxLean;
        transform.localRotation = Quaternion.Euler(currentRotation);
    }
}
