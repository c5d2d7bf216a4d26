// The project's SimpleCarKeys: the input actions of the car's light and signal controls, whose ids the lights
// controller subscribes to. The input map that numbers them is not in this copy: the ids follow the declaration order.
public enum SimpleCarKeys
{
    POSITION_LIGHT,
    MIDDLE_LIGHT,
    HIGHT_BEAM_LIGHT,
    FRONT_FOG_LMP,
    BACK_FOG,
    LIGHT_SIGNAL_LEFT,
    LIGHT_SIGNAL_RIGHT,
    WARNING_SWITCH,
    BRAKE,
    EMERGENCY,
    ROTATING_STACK_LIGHT,
    LIGHT_BURST,
    WORK_LIGHTS
}
