/*
 * Exposes vehicle breakdowns to scripts: each method reads its arguments from the VM stack and
 * hands the actual change to MainThread.Execute as a lambda on the injected vehicle service's
 * breakdown controller. Break and Repair pop one breakdown name, uppercase it and parse it into a
 * VehicleDynamics.Breakdown.Id before queuing; BreakAll and FixAll pop nothing. Because
 * vehicleService.MainVehicle is read inside each lambda, the vehicle is looked up when the action
 * runs, not when the script call is made.
 */
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace MojoSharp.Machine
{
    public class Breakdown : Class
    {
        [Inject]
        private IVehicleService vehicleService;

        public Breakdown(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread) { }

        [ClassMethod("void", "string breakdownId", "Breaks something on the vehicle. Values: WheelMisalignment - Puncture - SuspensionFailure - NoFuel" +
            "- Overheating - BrakeFailure - LightsFailure - GlassBroken - LeftMirrorBroken" +
            "- RightMirrorBroken - ClutchBroken - EngineFailure - SteeringBroken - FifthWheelBroken" +
            "- DoorBroken - DiryGlass - AbsBroken - AsrBroken - EspBroken - FrontBrakeFailure" +
            "- RearBrakeFailure - SnowPlowHydraulicFailure - TransmissionBroken - BlowoutLeftTire")]
        public void Break()
        {
            // Uppercasing happens before parsing, so "Puncture" reaches ParseValue as "PUNCTURE";
            // the id is parsed on the calling side and fixed before the lambda captures it.
            var id = EnumUtils.ParseValue<VehicleDynamics.Breakdown.Id> (Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => vehicleService.MainVehicle.BreakdownController.Break(id));
        }

        [ClassMethod("void", "string breakdownId", "Breaks something on the vehicle. Values: WheelMisalignment - Puncture - SuspensionFailure - NoFuel" +
            "- Overheating - BrakeFailure - LightsFailure - GlassBroken - LeftMirrorBroken" +
            "- RightMirrorBroken - ClutchBroken - EngineFailure - SteeringBroken - FifthWheelBroken" +
            "- DoorBroken - DiryGlass - AbsBroken - AsrBroken - EspBroken - FrontBrakeFailure" +
            "- RearBrakeFailure - SnowPlowHydraulicFailure - TransmissionBroken - BlowoutLeftTire")]
        public void Repair()
        {
            var id = EnumUtils.ParseValue<VehicleDynamics.Breakdown.Id>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() => vehicleService.MainVehicle.BreakdownController.Repair(id));
        }

        [ClassMethod("void", "", "Fix the whole vehicle")]
        public void BreakAll()
        {
            MainThread.Execute(() => vehicleService.MainVehicle.BreakdownController.BreakAll());
        }

        [ClassMethod("void", "", "Fix the whole vehicle")]
        public void FixAll()
        {
            MainThread.Execute(() => vehicleService.MainVehicle.BreakdownController.RepairAll());
        }
    }
}
