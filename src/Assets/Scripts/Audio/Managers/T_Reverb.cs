// The reverb kinds an OnTriggerChangeReverb zone sends to (the Wwise aux busses Reverb_Container / Reverb_Room).
public enum T_Reverb
{
    Container,
    Room
}
