// The project's VehicleControl: the Rewired action ids of the vehicles' main controls, to which a vehicle's component
// subscribes through the input service. Only the one its callers name is listed; its id follows none written
// elsewhere (RewiredActions takes 400 on, the components' literals stay below).
namespace VehicleControl
{
    public enum MainControls
    {
        LiftTurtleMode = 500
    }
}
