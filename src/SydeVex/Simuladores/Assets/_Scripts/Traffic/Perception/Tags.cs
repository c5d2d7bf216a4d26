using UnityEngine;

namespace Perception
{
    public enum Tags
    {
        Undefined,
        Pedestrian,
        Bike,
        Vehicle,
        EmergencyVehicle,
        Cone,
        Snowplow,
        Tree,
        Snow,
        ExpansionJoint,
        ParkedVehicle,
        VehicleStoppedOnRoad,
        SnowpileToCrossAboveOfTwoMeters,
        SnowpileToCrossBelowOfTwoMeters,
        Truck,
        PoweredTractor,
        Water,
        TreeToCrossAboveOfTwoMeters,
        TreeToCrossBelowOfTwoMeters,
        SafetyBarreel,
        ElectricalCharger,
        Lamp,
        Locomotive,
        Passenger,
        Wagon,
        Train,
        Borde,
        BarrierSign,              
        TiresPressedInIntersection,
    }
}
