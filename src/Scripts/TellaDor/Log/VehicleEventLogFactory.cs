/*
 * Turns vehicle and environment callbacks into EventHistoryLog entries and raises them through
 * OnEvent. Each entry carries an event id, the SMKTimeManager's current time and localized body
 * text. The constructor calls Init, which subscribes to cargo load changes, the main vehicle's
 * fuel reserve and full repair, spawn completion and wind direction changes. Dispose removes those
 * same subscriptions. Each handler builds an entry only after checking OnEvent.
 */
using TellaDor.Services;
using TellaDor.Vehicles;

using System;

using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;


namespace TellaDor.EventLog
{
    public class VehicleEventLogFactory : IEventFactory
    {
        #region Variables
        private IVehicleService vehicleService;
        private IPhysicEnvironmentService physicEnvironment;
        /// <summary>
        /// Holds the one cargo component Init subscribed to. It stays null when no vehicle has one,
        /// which is why Dispose checks it.
        /// </summary>
        private ICargo cargoQuery = null;
        private ILocalizationService localization;
        private Services.Infraction.IInfractionService infractionService;
        private IFuelTank fuelTank;
        private SMKTimeManager _smkTimeManager;

        public event Action<EventHistoryLog> OnEvent;
        #endregion Variables

        #region Constructors
        public VehicleEventLogFactory(ILocalizationService localization, IVehicleService vehicleService
                                                                       , SMKTimeManager smkTimeManager, IPhysicEnvironmentService physicEnvironment)
        {
            this.localization = localization;
            this.vehicleService = vehicleService;
            _smkTimeManager = smkTimeManager;
            this.physicEnvironment = physicEnvironment;
            // Init runs inside the constructor, so the vehicle service must already expose its
            // main vehicle with a breakdown controller.
            Init();
        }
        #endregion Constructors

        #region Raise events
        public void Init()
        {
            // get cargo component
            foreach (IUserVehicle uv in vehicleService)
            {
                ICargo cargoComponent = uv.Dynamics.GetInteriorComponent<ICargo>();
                if (cargoComponent != null)
                {
                    cargoQuery = cargoComponent;
                    cargoQuery.OnLoadChanged += OnCargoChanged;
                    break;
                }
            }

            // The main vehicle must expose an IFuelTank, because the reserve subscription below
            // dereferences it without a check.
            fuelTank = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFuelTank>();
            vehicleService.MainVehicle.BreakdownController.OnRepairedAll += OnRepairedAll;
            vehicleService.OnCompletedSpawn += OnCompletedSpawn;
            physicEnvironment.OnChangeWindDirection += OnChangeWindDirection;
            fuelTank.OnReserve += OnReserve;
        }
        /// <summary>
        /// Unsubscribing goes through vehicleService.MainVehicle again. If the main vehicle has
        /// changed since Init, the handler is removed from a different breakdown controller.
        /// </summary>
        public void Dispose()
        {
            if (cargoQuery != null)
                cargoQuery.OnLoadChanged -= OnCargoChanged;
            vehicleService.OnCompletedSpawn -= OnCompletedSpawn;
            physicEnvironment.OnChangeWindDirection -= OnChangeWindDirection;
            fuelTank.OnReserve -= OnReserve;
            vehicleService.MainVehicle.BreakdownController.OnRepairedAll -= OnRepairedAll;
        }


        private void OnChangeWindDirection(PhysicEnvironmentService.WindDirection direction)
        {
            // Entries are built only after the OnEvent check, so no localization or time lookup
            // happens when the check fails.
            if (OnEvent.IsNotNull())
                OnEvent(CreateWindDirectionChangedEvent(direction));
        }

        private void OnCargoChanged()
        {
            if (OnEvent.IsNotNull())
                OnEvent(CreateLoadChangeEvent());
        }

        private void OnCompletedSpawn()
        {
            if (OnEvent.IsNotNull())
                OnEvent(CreateSpawnEvent());
        }

        private void OnReserve()
        {
            if (OnEvent.IsNotNull())
                OnEvent(CreateFuelLevelEvent());
        }

        void OnBusStopRequest(bool request)
        {
            if (OnEvent.IsNotNull())
                OnEvent(CreateBusStopEvent());
        }

        void OnDoorToggled(int num, Door door)
        {
        }

        void OnRepairedAll()
        {
            if (OnEvent.IsNotNull())
                OnEvent(CreateAllBreakDownRepairedEvent());
        }
        #endregion Raise events

        #region Create Events
        /// <summary>
        /// Sums LoadWeight over the main vehicle and every trailer that has cargo, and keeps the
        /// largest FillLevel. The three positions come from the last component visited, so a
        /// trailer overrides the main vehicle. Example: main vehicle 1000 at fill 0.4 and one
        /// trailer 2500 at fill 0.7 give 3500, 0.7 and the trailer's positions. If the service is
        /// not ready, the result is 0, 0 and Middle on every axis.
        /// </summary>
        EventHistoryLog CreateLoadChangeEvent()
        {
            EventHistoryLog newEntry = CreateEventHistoryLog(7);

            float fillLevel = 0.0f;
            float totalWeight = 0;
            Cargo.LoadPosition longitudinal = Cargo.LoadPosition.Middle;
            Cargo.LoadPosition lateral = Cargo.LoadPosition.Middle;
            Cargo.LoadPosition vertical = Cargo.LoadPosition.Middle;

            if (vehicleService.IsNotNull() && vehicleService.IsServiceReady)
            {
                // MAIN VEHICLE
                ICargo cargoComponent = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ICargo>();
                if (cargoComponent != null)
                {
                    totalWeight += cargoComponent.LoadWeight;
                    fillLevel = cargoComponent.FillLevel() > fillLevel ? cargoComponent.FillLevel() : fillLevel;
                    longitudinal = cargoComponent.LongitudinalPosition;
                    lateral = cargoComponent.LateralPosition;
                    vertical = cargoComponent.VerticalPosition;
                }

                // TRAILERS
                foreach (IUserVehicle trailer in vehicleService.Trailers)
                {
                    ICargo trailerCargoComponent = trailer.Dynamics.GetInteriorComponent<ICargo>();
                    if (trailerCargoComponent != null)
                    {
                        totalWeight += trailerCargoComponent.LoadWeight;
                        fillLevel = trailerCargoComponent.FillLevel() > fillLevel ? trailerCargoComponent.FillLevel() : fillLevel;
                        longitudinal = trailerCargoComponent.LongitudinalPosition;
                        lateral = trailerCargoComponent.LateralPosition;
                        vertical = trailerCargoComponent.VerticalPosition;
                    }
                }
            }


            // The localized format must take five arguments in this order: weight, fill level, and
            // the longitudinal, lateral and vertical texts.
            newEntry.Body = string.Format(localization.Get("Cargo_Weight_Changed"), 
                                          totalWeight, 
                                          fillLevel, 
                                          GetLocalizedLongitudinalPosition(longitudinal), 
                                          GetLocalizedLateralPosition(lateral),
                                          GetLocalizedVerticalPosition(vertical));
            return newEntry;
        }

        /// <summary>
        /// The timestamp is taken when the entry is created, that is, when the handler runs.
        /// </summary>
        EventHistoryLog CreateEventHistoryLog(int eventId)
        {
            return new EventHistoryLog(eventId, _smkTimeManager.GetCurrentTime());
        }

        string GetLocalizedLongitudinalPosition(Cargo.LoadPosition loadPos)
        {
            return GetLocalizedPosition(loadPos, "lon", new string[] { "back", "center", "front" });
        }

        /// <summary>
        /// When the position equals the enum's default value, the axis is left empty and the key
        /// has no axis segment. The longitudinal key always keeps "lon".
        /// </summary>
        string GetLocalizedLateralPosition(Cargo.LoadPosition loadPos)
        {
            string axis = loadPos != default(Cargo.LoadPosition) ? "lat" : string.Empty;
            return GetLocalizedPosition(loadPos, axis, new string[] { "left", "center", "right" });
        }

        string GetLocalizedVerticalPosition(Cargo.LoadPosition loadPos)
        {
            string axis = loadPos != default(Cargo.LoadPosition) ? "ver" : string.Empty;
            return GetLocalizedPosition(loadPos, axis, new string[] { "bottom", "center", "top" });
        }

        /// <summary>
        /// Builds a key of the form "menu_load_distribution" + "_" + axis + "_" + position word.
        /// The array order maps Inferior, Middle and Superior. Example: Superior with "lon" gives
        /// "menu_load_distribution_lon_front". Any other enum value leaves the word empty, so the
        /// key ends with "_".
        /// </summary>
        string GetLocalizedPosition(Cargo.LoadPosition loadPos, string axis, string[] positions)
        {
            string translation = "menu_load_distribution";
            string pos = string.Empty;
            axis = string.IsNullOrEmpty(axis) ? axis : "_" + axis;
            if (loadPos == Cargo.LoadPosition.Middle)
                pos += positions[1];
            else if (loadPos == Cargo.LoadPosition.Inferior)
                pos += positions[0];
            else if (loadPos == Cargo.LoadPosition.Superior)
                pos += positions[2];
            pos = "_" + pos;
            
            string positionKey = translation + axis + pos;
            return localization.Get(positionKey);
        }

        EventHistoryLog CreateSpawnEvent()
        {
            EventHistoryLog newEntry = CreateEventHistoryLog(Events.VehicleSpawned);
            // The localized "Point" text is joined directly to the position's ToString, with no
            // separator.
            newEntry.Body = localization.Get("Point") + vehicleService.MainVehicle.Dynamics.VehicleTransform.Position.ToString();
            return newEntry;
        }

        EventHistoryLog CreateFuelLevelEvent()
        {
            EventHistoryLog newEntry = CreateEventHistoryLog(112);
            newEntry.Body = localization.Get("lack_of_fuel");
            return newEntry;
        }

        EventHistoryLog CreateBusStopEvent()
        {
            EventHistoryLog newEntry = CreateEventHistoryLog(107);
            newEntry.Body = localization.Get("bus_stop_request");
            return newEntry;
        }

        EventHistoryLog CreateAllBreakDownRepairedEvent()
        {
            EventHistoryLog newEntry = CreateEventHistoryLog(26);
            newEntry.Body = localization.Get("vehicle_restored");
            return newEntry;
        }

        EventHistoryLog CreateWindDirectionChangedEvent(PhysicEnvironmentService.WindDirection direction)
        {
            EventHistoryLog newEntry = CreateEventHistoryLog(Events.WindDirectionChanged);
            // The direction is appended through its ToString, so that part of the text is not
            // localized.
            newEntry.Body = localization.Get("Locution_1518") + ": " + direction;
            return newEntry;
        }
        #endregion
    }
}
