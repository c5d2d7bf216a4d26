using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_TP_VehicleType: the Inspector-filled references of its HUD component (TPVehicleTypeHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_TP_VehicleType : AbstractHComponentDescriptor
    {
        public Image TrailerBrake;
        public Image OpenningBox;
        public VehicleGroup SnowplowPlow;
        public VehicleGroup SnowplowPusher;
        public VehicleGroup MiniBus;
        public VehicleGroup MiniBusVan;
        public VehicleGroup RigidUrbanBus;
        public VehicleGroup ArticulatedUrbanBus;
        public VehicleGroup BiarticulatedUrbanBus;
        public VehicleGroup RigidInterurbanBus;
        public VehicleGroup RigidInterurbanBusWithTrailer;
        public VehicleGroup TruckSprite;
        public Image BusFrontDoor;
        public Image BusBackDoor;
        public Image LockedSubject;
        public Image UnlockedSubject;
        public LedKilometer Autonomy;
        public LedKilometer DistanceTraveled;
        public LedExtendedKilometer Odometer;
        public LedKilometer AverageDistance;
        public LedLitres CurrentFuelConsumption;
        public LedLitres AverageFuelConsumption;
        public ArrayLedTimer TimeTravel;
    }
}
