// The project's VehicleControl: the Rewired action ids of the vehicles' main controls, to which a vehicle's component
// subscribes through the input service. Only the one its callers name is listed; its id is none written
// elsewhere (RewiredActions takes 400 on, the camera keys 500, the passenger controls 520).
namespace VehicleControl
{
    public enum MainControls
    {
        LiftTurtleMode = 525
    }
}
