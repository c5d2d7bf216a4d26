/*
 * Abstract base for the vehicle helpers. Each subclass's Init must set item, and Id, IsBus and
 * SerializedSettings then read from it. The shared constants name the fixed variable ids the
 * subclasses look values up by. VehicleDatabaseException is the error VariableValues throws when a
 * value is read by definition but was never written.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services.Infraction;
using TellaDor.Services.Telemetry;


namespace VehicleDatabase
{
    using VehicleDatabase.DataModel;

    public abstract class VehicleHelper
    {
        /// <summary>
        /// Values are looked up by the id of the matching VariableDefinition, so each constant must
        /// equal that definition's id in the data.
        /// </summary>
        protected const int CameraVehicleDataId = 0;
        protected const int IsBusId = 1;
        protected const int SerializedVehicleSettingsId = 2;
        protected const int VehicleSoundsId = 3;
        protected const int StatisticsFilterId = 4;
        protected const int VehicleCameraSettingsId = 5;
        protected const int TelemetryToBabelId = 6;
        protected const int CommonGraphId = 7;
        protected const int HUDVehicleDataId = 8;
        protected const int InfractionFilterId = 9;
        protected const int HandicappedGraphId = 10;
        protected const int TelemetryFilterId = 11;
        protected const int VehicleAllowedLanesId = 12;
        protected const int HUDConfigurationParametersId = 13;

        protected DataModel.ItemWithVariables item;

        public abstract void Init(UserData userData, int id);

        public int Id { get { return this.item.id; } }

        public bool IsBus()
        {
            // Checks presence only, as for a tag: true whenever variable 1 exists on the item,
            // whatever value it holds.
            return this.item.values.ExistsId(IsBusId);
        }

        public SerializedSettings SerializedSettings {
            get {
                // Returns null when the vehicle has no settings variable, or when the stored
                // object is not SerializedSettings.
                if (item.values.Exists(SerializedVehicleSettingsId))
                    return item.values.ReadObject(SerializedVehicleSettingsId) as SerializedSettings;
                else
                    return null;
            }
        }
    }

    public class VehicleDatabaseException : Exception
    {
        public VehicleDatabaseException(string msg)
            : base(msg) { }
    }

}
