/*
 * Cycles which child telemetry panel is shown each time a given input button is pressed, with one
 * extra step that hides all of them. The panels are collected and the button is subscribed only
 * after the vehicle service reports a ready vehicle.
 */
using TellaDor.ModuleSystem;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    public class TelemetryGUIController : MonoBehaviour
    {
        IVehicleService vehicleService;
        IInputService inputService;

        [Inject]
        void Inject(IVehicleService vehicleService, IInputService inputService)
        {
            this.vehicleService = vehicleService;
            this.inputService = inputService;
        }

        ExtendedTelemetryGUI[] telemetries;
        int count;
        int index;

        void Start()
        {
            // Starting at -1 makes the first press show panel 0.
            index = -1;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            inputService.SubscribeButtonPressed(OnButtonPressed, actionId: 89);
            telemetries = GetComponentsInChildren<ExtendedTelemetryGUI>(true);
            count = telemetries.Length;
        }

        void OnButtonPressed(InputEventData obj)
        { 
            NextVehicle();
        }

        void NextVehicle()
        {
            index++;
            // The index runs over count + 1 values; with three panels it goes 0, 1, 2, 3, 0, and
            // the value 3 shows none. With no panels it stays 0 and nothing is shown.
            index %= count + 1;

            foreach (ExtendedTelemetryGUI t in telemetries)
                t.ShowData(false);

            if (index < count)
                telemetries[index].ShowData(true);
        }

        void OnDestroy()
        {
            if (inputService != null)
                inputService.UnsubscribeButtonPressed(OnButtonPressed, actionId: 89);
        }
    }
}
