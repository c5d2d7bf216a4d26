/*
 * Gives typed access to one user vehicle and the parts it is built from. Init must run first: it
 * sets the base item to the user vehicle, then builds a MotorVehicleHelper for its motor vehicle
 * id and one TrailerHelper per trailer id, in list order. Every accessor below reads the user
 * vehicle's own variables by the fixed ids declared in VehicleHelper, not those of its motor
 * vehicle or trailers. The HUD flag methods each read the whole configuration object stored in
 * variable 13 and return one field from it. The object properties either check Exists and return
 * null when the variable is missing, or fall back to a default asset.
 */
using System;
using System.Collections.Generic;
using TellaDor.HUD;
using TellaDor.Services.Infraction;
using TellaDor.Services.Statistics;
using TellaDor.Services.Telemetry;
using PathFinding;
using UnityEngine;
using VehicleDynamics;

namespace VehicleDatabase
{
    using VehicleDatabase.DataModel;

    /// <summary>
    /// All accessors depend on item, so none may be used before Init has run.
    /// </summary>
    public class UserVehicleHelper : VehicleHelper
    {
        public UserVehicle UserVehicle { get; private set; }
        public MotorVehicleHelper MotorVehicle { get; private set; }
        public List<TrailerHelper> Trailers { get; private set; }

        public string MenuKey
        {
            get { return this.UserVehicle.key; }
        }

        public override void Init(UserData userData, int id)
        {
            this.UserVehicle = userData.userVehicles.GetById(id);
            // Because item is the user vehicle, values set only on the motor vehicle or trailers
            // are reached through the MotorVehicle and Trailers helpers, not through these
            // accessors.
            this.item = this.UserVehicle;

            // Motor vehicle
            this.MotorVehicle = new MotorVehicleHelper();
            // The motor vehicle id goes straight to the same GetById lookup; this includes a 0
            // left behind by UserData.RemoveMotorVehicle.
            this.MotorVehicle.Init(userData, this.UserVehicle.motorVehicleId);

            // Trailers
            int trailerCount = this.UserVehicle.trailersId.Count;
            this.Trailers = new List<TrailerHelper>();
            // Helpers follow the order of trailersId, and each entry gets its own helper, so an id
            // listed twice yields two helpers.
            for (int i = 0; i < trailerCount; ++i)
            {
                var trailer = new TrailerHelper();
                int tid = this.UserVehicle.trailersId[i];
                trailer.Init(userData, tid);
                this.Trailers.Add(trailer);
            }
        }

        public bool AllowableLoad()
        {
            // Each call reads variable 13 again. If the stored object is of another type, "as"
            // yields null, and reading the field then throws NullReferenceException.
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).AllowableLoad;
        }

        public List<LoadTypeId> AllowableLoadTypeList()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).AllowableLoadTypeList;
        }

        public bool AllowableLoadType()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).AllowableLoadType;
        }

        public bool AllowableLoadLevel()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).AllowableLoadLevel;
        }

        public bool Inclinometer()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).Inclinometer;
        }

        public bool AllowableLoadViscosity()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).AllowableLoadViscosity;
        }

        public bool SpeedLimiterOnBoard()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).SpeedLimiterOnBoard;
        }

        public bool ParkingSensorOnBoard()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).ParkingSensorOnBoard;
        }

        public bool CruiseSpeedOnBoard()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).CruiseSpeedOnBoard;
        }

        /// <summary>
        /// Returns the BlindSpotOnBoard flag from the same configuration object.
        /// </summary>
        public bool BlindSpotOnBoardOnBoard()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).BlindSpotOnBoard;
        }


        /// <summary>
        /// The Has* methods read differently named fields from the same object; for example,
        /// HasChainsAvailable returns AvailableChains.
        /// </summary>
        public bool HasSnowThickness()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).SnowThickness;
        }

        public bool HasChainsAvailable()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).AvailableChains;
        }

        public bool HasWindDirection()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).WindDirection;
        }

        public bool HasWindIntensity()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).WindIntensity;
        }
        /// <summary>
        /// ABS, ASR, ESP and IsAdaptedForHandicapped each return the flag of the same name from the
        /// configuration object.
        /// </summary>
        public bool ABS()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).ABS;
        }
        public bool ASR()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).ASR;
        }
        public bool ESP()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).ESP;
        }
        public bool IsAdaptedForHandicapped()
        {
            return (item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData).IsAdaptedForHandicapped;
        }
        public HUDVehicleData HudData
        {
            get {
                // Reads variable 8 without an Exists check, and "as" gives null when the stored
                // object is not HUDVehicleData.
                return item.values.ReadObject(HUDVehicleDataId) as HUDVehicleData;
            }
        }

        public CameraVehicleData CameraData {
            get {
                // Returns null when the vehicle has no camera data variable; "as" also returns
                // null when the stored object is of another type.
                if (item.values.Exists(CameraVehicleDataId))
                    return item.values.ReadObject(CameraVehicleDataId) as CameraVehicleData;
                else
                    return null;
            }
        }

        /// <summary>
        /// Same pattern for variable 5: null when the variable is absent or holds another type.
        /// </summary>
        public VehicleCameraSettings CameraSettings {
            get {
                if (item.values.Exists(VehicleCameraSettingsId))
                    return item.values.ReadObject(VehicleCameraSettingsId) as VehicleCameraSettings;
                else
                    return null;
            }
        }

        public HUDConfigurationParametersData HudConfigurationParameters {
            get {
                // Same configuration object the flag methods read, returned whole so callers can
                // read several fields from one lookup.
                return item.values.ReadObject(HUDConfigurationParametersId) as HUDConfigurationParametersData;
            }
        }

        public VehicleAllowedLanes VehicleAllowedLanes
        {
            get
            {
                // Reads variable 12 with no Exists check first.
                return item.values.ReadObject(VehicleAllowedLanesId) as VehicleAllowedLanes;
            }
        }

        public InfractionFilter InfractionFilter
        {
            get
            {
                // Infraction, telemetry and statistics filters, and vehicle sounds, all follow the
                // same pattern: null when the variable is missing.
                if (item.values.Exists(InfractionFilterId))
                    return item.values.ReadObject(InfractionFilterId) as InfractionFilter;
                else
                    return null;
            }
        }

        public TelemetryFilter TelemetryFilter
        {
            get
            {
                if (item.values.Exists(TelemetryFilterId))
                    return item.values.ReadObject(TelemetryFilterId) as TelemetryFilter;
                else
                    return null;
            }
        }

        public TelemetryToBabel TelemetryToBabel
        {
            get
            {
                // Unlike its neighbours, this property falls back to the asset named
                // "DefaultTelemetryToBabel" in Resources. Resources.Load gives null when that
                // asset is missing, and the cast throws InvalidCastException if the asset has
                // another type.
                if (item.values.Exists(TelemetryToBabelId))
                    return item.values.ReadObject(TelemetryToBabelId) as TelemetryToBabel;
                else
                    return (TelemetryToBabel)Resources.Load("DefaultTelemetryToBabel");
            }
        }

        public StatisticsFilter StatisticsFilter
        {
            get
            {
                if (item.values.Exists(StatisticsFilterId))
                    return item.values.ReadObject(StatisticsFilterId) as StatisticsFilter;
                else
                    return null;
            }
        }

        public VehicleSounds VehicleSounds
        {
            get
            {
                if (item.values.Exists(VehicleSoundsId))
                    return item.values.ReadObject(VehicleSoundsId) as VehicleSounds;
                else
                    return null;
            }
        }

        public GraphAsset CommonGraph
        {
            // Both graph properties go through GetValue, with variable 7 for the common graph and
            // 10 for the handicapped graph.
            get => this.GetValue<GraphAsset>(CommonGraphId);
        }

        public GraphAsset HandicappedGraph
        {
            get => this.GetValue<GraphAsset>(HandicappedGraphId);
        }

        private T GetValue<T>(int id) where T : UnityEngine.Object
        {
            if (item.values.Exists(id))
            {
                // Missing variables give null. The direct cast means a stored object of the wrong
                // type throws InvalidCastException, where the "as" properties return null.
                return (T)item.values.ReadObject(id);
            }
            return null;
        }
    }
}
