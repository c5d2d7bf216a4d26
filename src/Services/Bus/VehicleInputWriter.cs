/*
 * Each Write takes a snapshot of the main vehicle's pedals, brakes, key and position, a combined
 * trailer-brake flag, and raw axes and a button from the input service, and writes them to the
 * data bus. The vehicle components and the trailer inputs are looked up once at construction, so
 * trailers added later are not seen.
 */
using TellaDor.Vehicles;
using System.Linq;
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class VehicleInputWriter : IBusWriter
    {
        IUserVehicle mainVehicle;
        IVehicleInput mainVehicleInput;
        IVehicleInput[] trailersInput;
        IDataBusService bus;
        IInputService inputService;
        IVehicleBrakes vehicleBrakes;

        /// <summary>
        /// Unlike the passengers writer, this factory never returns null.
        /// </summary>
        public static VehicleInputWriter Create(IDataBusService bus, IVehicleService vehicleService, IInputService inputService)
        {
            return new VehicleInputWriter(bus, vehicleService, inputService);
        }

        public VehicleInputWriter(IDataBusService bus, IVehicleService vehicleService, IInputService inputService)
        {
            this.bus = bus;
            this.inputService = inputService;
            mainVehicle = vehicleService.MainVehicle;
            mainVehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            // Holds one input component per trailer, in the order of vehicleService.Trailers.
            trailersInput = vehicleService.Trailers.Select(t => t.Dynamics.GetInteriorComponent<IVehicleInput>()).ToArray();
            vehicleBrakes = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleBrakes>();
        }

        public void Write()
        {
            bus.Write(DataBusKey.HandBrake, mainVehicleInput.IsHandbrake());
            bus.Write(DataBusKey.FrontBrake, mainVehicleInput.FrontBrake());
            bus.Write(DataBusKey.RearBrake, mainVehicleInput.RearBrake());
            bus.Write(DataBusKey.Retarder, vehicleBrakes.RetarderLevel());
            bus.Write(DataBusKey.ClutchPedal, mainVehicleInput.ClutchPedal());
            bus.Write(DataBusKey.IgnitionKey, mainVehicleInput.KeyState());
            bus.Write(DataBusKey.UserPosition, mainVehicle.Transform.position);

            // The flag is true only if there is at least one trailer and every trailer reports its
            // brake. No trailers gives false, and two trailers with only one braking also give
            // false.
            bool isBraking = trailersInput.Length != 0;
            for (int i = 0; i < trailersInput.Length; i++)
            {
                isBraking &= trailersInput[i].IsTrailerBrake();
            }
            bus.Write(DataBusKey.IsTrailerBrake, isBraking);

            WriteWithInputService();
        }

        /// <summary>
        /// These values are read from the input service rather than from the vehicle input
        /// component, so they reflect the user's controls directly.
        /// </summary>
        private void WriteWithInputService()
        {
            bus.Write(DataBusKey.SteerPosition, inputService.GetAxis(UserInput.Axis.Horizontal));
            bus.Write(DataBusKey.GasPedal, inputService.GetAxis(UserInput.Axis.Gas));
            // The brake pedal value comes from the Vertical axis.
            bus.Write(DataBusKey.BrakePedal, inputService.GetAxis(UserInput.Axis.Vertical));
            bus.Write(DataBusKey.Belt, inputService.GetButton(UserInput.Buttons.UseVehicle));
            bus.Write(DataBusKey.HandAccelerator, inputService.GetAxis(UserInput.Axis.HandAccelerator));
        }

        /// <summary>
        /// Dispose only drops the trailer array; the other references stay in place.
        /// </summary>
        public void Dispose()
        {
            trailersInput = null;
        }
    }
}
