// The menu keys (exercise parameter VEHICLE_TYPE) of the user vehicles the simulator offers, as the code names them;
// the vehicle database keeps only the user vehicles whose key is one of these.
namespace VehicleDatabase
{
    public static class MenuKey
    {
        public const string MICROBUS = "MICROBUS";
        public const string MINIBUS_VOLARE_W6 = "MINIBUS_VOLARE_W6";
        public const string URBAN_BUS = "URBAN_BUS";
        public const string ARTICULATED_URBAN_BUS = "ARTICULATED_URBAN_BUS";
        public const string BIARTICULATED_URBAN_BUS = "BIARTICULATED_URBAN_BUS";
        public const string BUS = "BUS";
        public const string LONG_DISTANCE_BUS_TRAILER = "LONG_DISTANCE_BUS_TRAILER";
        public const string RIGID_TRUCK = "RIGID_TRUCK";
        public const string TANKER_TRUCK = "TANKER_TRUCK";
        public const string MERCEDES_ACTROS_TRAILER = "MERCEDES_ACTROS_TRAILER";
        public const string SNOWPLOW_WEDGE = "SNOWPLOW_WEDGE";
        public const string SNOWPLOW_SHOVEL = "SNOWPLOW_SHOVEL";
    }
}
