// The kinds of load a vehicle may carry (exercise parameter CHARGE_TYPE), listed in the vehicle's HUD configuration.
public enum LoadTypeId
{
    LIQUID,
    DANGEROUS_LIQUID,
    DIVISIBLE_SOLID,
    INDIVISIBLE_SOLID,
    LIVING_SOLID,
    PASSENGERS,
    GRAIN
}
