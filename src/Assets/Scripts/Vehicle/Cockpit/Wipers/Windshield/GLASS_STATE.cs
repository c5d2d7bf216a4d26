// The states of a vehicle's interior windshield glass that breakdowns set and the glass helper shows.
public enum GLASS_STATE
{
    NORMAL,
    CLEAN,
    MUD,
    BROKEN
}
