// The project's SimpleCarKeys: the input actions of the car's light and signal controls, whose ids the lights
// controller subscribes to (Rewired/Actions.xml): the switches are those the keyboard filter latches (FlankFilter),
// the lights in the order the instructor's filter steps them (PIFilter 8, 9, 10), the rotary light the controller's 248.
public enum SimpleCarKeys
{
    POSITION_LIGHT = 8,
    MIDDLE_LIGHT = 9,
    HIGHT_BEAM_LIGHT = 10,
    FRONT_FOG_LMP = 12,
    BACK_FOG = 13,
    LIGHT_SIGNAL_LEFT = 249,
    LIGHT_SIGNAL_RIGHT = 250,
    WARNING_SWITCH = 7,
    BRAKE = 0,
    EMERGENCY = 251,
    ROTATING_STACK_LIGHT = 248,
    LIGHT_BURST = 15,
    WORK_LIGHTS = 14
}
