/*
 * Builds a static table that binds each TelemetryId to a telemetry item, made from a data-bus key,
 * a header string and either a Type or a pair of evaluators. GetConfig rebuilds this table on
 * every call, then returns two lazy LINQ views over it: all entries minus a filter's ids, and the
 * entries whose ids a second list names. GetDataForId reads single entries from whichever table
 * was built last.
 */
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryConfig
    {
        /// <summary>
        /// Shared by every caller. Each GetConfig call replaces it.
        /// </summary>
        private static Dictionary<int, TelemetryData> DefaultConfiguration;
        /// <summary>
        /// Both out sequences are deferred queries. Their key or value collection belongs to the
        /// dictionary current at this call, and their lambdas read the static field at enumeration
        /// time. A later GetConfig clears that dictionary, so sequences handed out earlier then
        /// yield nothing.
        /// </summary>
        public static void GetConfig(IDataBusService busService, TelemetryFilter filter, TelemetryToBabel babelids, out IEnumerable<TelemetryData> telemetryData, out IEnumerable<TelemetryData> babelTelemetryData)
        {
            LoadDefaultConfiguration(busService);

            // A null filter yields every entry; otherwise Except drops the listed ids. Example:
            // with idsToAvoid holding Velocity.Id, every entry except Velocity is yielded.
            telemetryData = !filter.IsNotNull() ? DefaultConfiguration.Values : DefaultConfiguration.Keys.Except(filter.idsToAvoid).Select((id) => DefaultConfiguration[id]);
            // Intersect keeps only ids that exist in the table and collapses duplicates. Example:
            // if idsToSend holds Velocity.Id, RPM.Id and RPM.Id again, two entries come back.
            // Velocity still goes out here even if the filter above removed it, because the two
            // views are independent.
            babelTelemetryData = DefaultConfiguration.Keys.Intersect(babelids.idsToSend).Select((id) => DefaultConfiguration[id]);

        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an id missing from the table. The
        /// field is null until GetConfig has run once.
        /// </summary>
        public static TelemetryData GetDataForId(TelemetryId id)
        {
            return DefaultConfiguration[id.Id];
        }

        /// <summary>
        /// Clearing the old dictionary before discarding it is what empties any views returned
        /// earlier. Each entry is then rebuilt with the given busService.
        /// </summary>
        private static void LoadDefaultConfiguration(IDataBusService busService)
        {
            if (DefaultConfiguration.IsNotNull())
            {
                DefaultConfiguration.Clear();
                DefaultConfiguration = null;
            }

            // Dictionary.Add throws ArgumentException on a repeated key, so every TelemetryId.Id
            // added below must be distinct. Bus keys and header strings, however, may repeat
            // across entries.
            DefaultConfiguration = new Dictionary<int, TelemetryData>();
            // The only Vector3 entry; its header string names three components for one value. Most
            // other entries differ only in bus key, header and a Type of float, int or bool.
            DefaultConfiguration.Add(TelemetryId.UserPosition.Id, new TelemetryData(busService, DataBusKey.UserPosition, "PosX;PosY;PosZ", typeof(Vector3)));
            DefaultConfiguration.Add(TelemetryId.Velocity.Id, new TelemetryData(busService, DataBusKey.Velocity, "Speed", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.VelocityNormalized.Id, new TelemetryData(busService, DataBusKey.VelocityNormalized, "SpeedNormalized", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.SteerPosition.Id, new TelemetryData(busService, DataBusKey.SteerPosition, "SteerPos", typeof(float)));
            // Reads the same SteerPosition key as the entry above, but through DeltaTelemetryData,
            // which takes no Type argument, so two ids draw on one bus key.
            DefaultConfiguration.Add(TelemetryId.SteerSpeed.Id, new DeltaTelemetryData(busService, DataBusKey.SteerPosition, "SteerSpeed"));
            DefaultConfiguration.Add(TelemetryId.GasPedal.Id, new TelemetryData(busService, DataBusKey.GasPedal, "Pedal1Pos", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.BrakePedal.Id, new TelemetryData(busService, DataBusKey.BrakePedal, "Pedal2Pos", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.ClutchPedal.Id, new TelemetryData(busService, DataBusKey.ClutchPedal, "Pedal3Pos", typeof(float)));
            // GearShift and ManualGear further down both read DataBusKey.Gear as int, under
            // different headers and ids.
            DefaultConfiguration.Add(TelemetryId.GearShift.Id, new TelemetryData(busService, DataBusKey.Gear, "GearShift", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.Belt.Id, new TelemetryData(busService, DataBusKey.Belt, "Belt_T", typeof(bool)));
            // One id fed by two bus keys, passed in a fixed order (left, then right), together
            // with a string evaluator and a value evaluator from MultipleTelemetryData. Reordering
            // the array changes what those evaluators receive.
            DefaultConfiguration.Add(TelemetryId.Indicators.Id, new MultipleTelemetryData(busService, new DataBusKey[] { DataBusKey.LeftBlinkerLights, DataBusKey.RightBlinkerLights }, "Indicators", MultipleTelemetryData.EvaluatePositionString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPosition));
            DefaultConfiguration.Add(TelemetryId.WarningLights.Id, new TelemetryData(busService, DataBusKey.WarningLights, "WarningLights", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.PositionLights.Id, new TelemetryData(busService, DataBusKey.PositionLights, "PositionLights", typeof(bool)));
            // Here and in the next entry, the header and id names differ from the bus key names
            // (BeamLights, FullBeamLights). Search by key, not by header, when tracing a value
            // back to its source.
            DefaultConfiguration.Add(TelemetryId.DipLights.Id, new TelemetryData(busService, DataBusKey.BeamLights, "DipLights", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.HighBeam.Id, new TelemetryData(busService, DataBusKey.FullBeamLights, "HighBeam", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.HandBrake.Id, new TelemetryData(busService, DataBusKey.HandBrake, "HandBrake", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.WindshieldWipers.Id, new TelemetryData(busService, DataBusKey.Wipers, "WindshieldWipers", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.MotorStatus.Id, new TelemetryData(busService, DataBusKey.MotorStatus, "MotorStatus", typeof(bool)));
            // MotorRotation and the later RPM entry both read DataBusKey.RPM, so the same source
            // is exposed under two ids.
            DefaultConfiguration.Add(TelemetryId.MotorRotation.Id, new TelemetryData(busService, DataBusKey.RPM, "MotorRotation", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RpmNormalized.Id, new TelemetryData(busService, DataBusKey.RpmNormalized, "RPM_NORM", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.MotorWTem.Id, new TelemetryData(busService, DataBusKey.MotorWTem, "MotorWTem", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.MotorOilTem.Id, new TelemetryData(busService, DataBusKey.MotorOilTem, "MotorOilTem", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.EngineTorque.Id, new TelemetryData(busService, DataBusKey.EngineTorque, "TorqueCurrent", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Retarder.Id, new TelemetryData(busService, DataBusKey.Retarder, "RetarderLevel", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.FuelConsumption.Id, new TelemetryData(busService, DataBusKey.FuelConsumption, "CurFuelConsumption", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.AverageFuelConsumption.Id, new TelemetryData(busService, DataBusKey.AverageFuelConsumption, "AvgFuelConsumption", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.BrakeTrailer.Id, new TelemetryData(busService, DataBusKey.IsTrailerBrake, "BrakeTrailer", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.BusFrontDoor.Id, new TelemetryData(busService, DataBusKey.BusFrontDoor, "BusFrontDoor", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.BusBackDoors.Id, new TelemetryData(busService, DataBusKey.BusBackDoors, "BusBackDoors", typeof(bool)));
            // TrailerDoor is sourced from the BreakDoor key, whose name does not match the id.
            DefaultConfiguration.Add(TelemetryId.TrailerDoor.Id, new TelemetryData(busService, DataBusKey.BreakDoor, "TrailerDoor", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FifthWheel.Id, new TelemetryData(busService, DataBusKey.FifthWheel, "FifthWheel", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FrontFogLights.Id, new TelemetryData(busService, DataBusKey.FrontFogLights, "FrontFog", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.RearFogLights.Id, new TelemetryData(busService, DataBusKey.RearFogLights, "BackFog", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.GearInSecuencial.Id, new TelemetryData(busService, DataBusKey.GearInSecuencial, "SequentialGear", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.ManualGear.Id, new TelemetryData(busService, DataBusKey.Gear, "ManualGear", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.Range.Id, new TelemetryData(busService, DataBusKey.Range, "Range", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Emissions.Id, new TelemetryData(busService, DataBusKey.Emissions, "Emissions", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.FuelRate.Id, new TelemetryData(busService, DataBusKey.FuelRate, "FuelRate", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Abs.Id, new TelemetryData(busService, DataBusKey.Abs, "Abs_T", typeof(bool)));
            // Asr and Esp, in the next entry, each pair a system key with its engaged key. They
            // share the same evaluator pair, which differs from the one Indicators uses.
            DefaultConfiguration.Add(TelemetryId.Asr.Id, new MultipleTelemetryData(busService, new DataBusKey[] { DataBusKey.Asr, DataBusKey.AsrEngaged }, "Asr_T", MultipleTelemetryData.EvaluatePositionString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPositionPriority));
            DefaultConfiguration.Add(TelemetryId.Esp.Id, new MultipleTelemetryData(busService, new DataBusKey[] { DataBusKey.Esp, DataBusKey.EspEngaged }, "Esp_T", MultipleTelemetryData.EvaluatePositionString, MultipleTelemetryData.EvaluatAsIncrementalValueDependingOnPositionPriority));
            DefaultConfiguration.Add(TelemetryId.DifferentialLock.Id, new TelemetryData(busService, DataBusKey.DifferentialLock, "DifferentialLock", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FrontBrake.Id, new TelemetryData(busService, DataBusKey.FrontBrake, "FrontBrake", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RearBrake.Id, new TelemetryData(busService, DataBusKey.RearBrake, "RearBrake", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Kickstand.Id, new TelemetryData(busService, DataBusKey.KickStand, "Kickstand", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.SnowVolume.Id, new TelemetryData(busService, DataBusKey.SnowVolume, "SnowVolume", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RightShovelAngle.Id, new TelemetryData(busService, DataBusKey.RightShovelAngle, "RightShovelAngle", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.LeftShovelAngle.Id, new TelemetryData(busService, DataBusKey.LeftShovelAngle, "LeftShovelAngle", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.ShovelHeight.Id, new TelemetryData(busService, DataBusKey.ShovelHeight, "ShovelHeight", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.AmountOfSalt.Id, new TelemetryData(busService, DataBusKey.AmountOfSalt, "AmountOfSalt", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RotaryLight.Id, new TelemetryData(busService, DataBusKey.SnowplowRotaryLights, "RotaryLight", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FloatingMode.Id, new TelemetryData(busService, DataBusKey.FloatingMode, "FloatingMode", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.SaltSpread.Id, new TelemetryData(busService, DataBusKey.SaltSpread, "SaltSpread", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.Rolling.Id, new TelemetryData(busService, DataBusKey.Rolling, "Rolling", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Pitching.Id, new TelemetryData(busService, DataBusKey.Pitching, "Pitching", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.TwoH.Id, new TelemetryData(busService, DataBusKey.TwoH, "TwoH", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FourH.Id, new TelemetryData(busService, DataBusKey.FourH, "FourH", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FourL.Id, new TelemetryData(busService, DataBusKey.FourL, "FourL", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FuelConsumptionInKmPerLiter.Id, new TelemetryData(busService, DataBusKey.FuelConsumptionInKmPerLiter, "FuelConsumpInKmPerL", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.AverageFuelConsumptionInKmPerLiter.Id, new TelemetryData(busService, DataBusKey.AverageFuelConsumptionInKmPerLiter, "AvFuelConsumpInKmPerL", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.WindIntensity.Id, new TelemetryData(busService, DataBusKey.WindIntensity, "WindIntensity", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Inclination.Id, new TelemetryData(busService, DataBusKey.Inclination, "Inclination", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.Adherence.Id, new TelemetryData(busService, DataBusKey.Adherence, "Adherence", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.TrafficIntensity.Id, new TelemetryData(busService, DataBusKey.TrafficIntensity, "TrafficIntensity", typeof(float)));
            // LoadLevel and CurrentLoadingPercent further down both read CargoFillRate, under
            // different headers.
            DefaultConfiguration.Add(TelemetryId.LoadLevel.Id, new TelemetryData(busService, DataBusKey.CargoFillRate, "LoadLevel", typeof(float)));
            // Headers from here through the hand-throttle entry are shortened forms of the id
            // names.
            DefaultConfiguration.Add(TelemetryId.BucketLocked.Id, new TelemetryData(busService, DataBusKey.LockedBucket, "BuckLock", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.RabbitTurtle.Id, new TelemetryData(busService, DataBusKey.RabbitMode, "RabTurt", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.FrontWorkLights.Id, new TelemetryData(busService, DataBusKey.FrontWorkLights, "FWorkLights", typeof(bool)));
            DefaultConfiguration.Add(TelemetryId.RearWorkLights.Id, new TelemetryData(busService, DataBusKey.BackWorkLights, "RWorkLights", typeof(bool)));
            // This multi-key entry uses a different evaluator pair from Indicators, Asr and Esp.
            // Its keys are passed with IdleControl first and HandAccelerator second.
            DefaultConfiguration.Add(TelemetryId.HandThrottle.Id, new MultipleTelemetryData(busService, new DataBusKey[] { DataBusKey.IdleControl, DataBusKey.HandAccelerator }, "HandThrott", MultipleTelemetryData.EvaluateSimpleFloatToString, MultipleTelemetryData.EvaluatAsHigherValue));
            DefaultConfiguration.Add(TelemetryId.Decelerator.Id, new TelemetryData(busService, DataBusKey.Decelerator, "Decel", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.SideShift.Id, new TelemetryData(busService, DataBusKey.BHLSideshift, "SideShift", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.LStabilizerRatio.Id, new TelemetryData(busService, DataBusKey.LeftStabilizerRatio, "LStabilizer", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RStabilizerRatio.Id, new TelemetryData(busService, DataBusKey.RightStabilizerRatio, "RStabilizer", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RipperLift.Id, new TelemetryData(busService, DataBusKey.RipperLift, "RipperLift", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.RipperTilt.Id, new TelemetryData(busService, DataBusKey.RipperTilt, "RipperTilt", typeof(float)));
            // AutoMode and the later AutomaticGear entry both read the AutomaticGear key as int.
            DefaultConfiguration.Add(TelemetryId.AutomaticMode.Id, new TelemetryData(busService, DataBusKey.AutomaticGear, "AutoMode", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.BLSwingPosition.Id, new TelemetryData(busService, DataBusKey.Swing, "BLSwing", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.BLStickPosition.Id, new TelemetryData(busService, DataBusKey.Stick, "BLStick", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.BLBoomPosition.Id, new TelemetryData(busService, DataBusKey.ExcavatorBoom, "BLBoom", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.BLBucketPosition.Id, new TelemetryData(busService, DataBusKey.ExcavatorBucket, "BLBucket", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.WLBoomPosition.Id, new TelemetryData(busService, DataBusKey.WheelLoaderBoom, "WLBoom", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.WLBucketPosition.Id, new TelemetryData(busService, DataBusKey.WheelLoaderBucket, "WLBucket", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.BDZBoomPosition.Id, new TelemetryData(busService, DataBusKey.BladeBoom, "BDZBoom", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.BDZBucketPosition.Id, new TelemetryData(busService, DataBusKey.BladeBucket, "BDZBucket", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.CurrentLoadingPercent.Id, new TelemetryData(busService, DataBusKey.CargoFillRate, "LoadPercent", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.SandUnloaded.Id, new TelemetryData(busService, DataBusKey.SandUnloadedOnGround, "SandUnload", typeof(float)));
            // BackhoeMode is read as int, like the other mode and gear entries, while position and
            // ratio entries nearby are float.
            DefaultConfiguration.Add(TelemetryId.BackhoeMode.Id, new TelemetryData(busService, DataBusKey.BackhoeMode, "BackhoeMode", typeof(int)));
            DefaultConfiguration.Add(TelemetryId.RPM.Id, new TelemetryData(busService, DataBusKey.RPM, "RPM", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.EnginePower.Id, new TelemetryData(busService, DataBusKey.EnginePower, "EnginePower", typeof(float)));
            DefaultConfiguration.Add(TelemetryId.AutomaticGear.Id, new TelemetryData(busService, DataBusKey.AutomaticGear, "AutomaticGear", typeof(int)));
            // ExtendedRamp is the last entry added.
            DefaultConfiguration.Add(TelemetryId.ExtendedRamp.Id, new TelemetryData(busService, DataBusKey.ExtendedRamp, "ExtendedRamp", typeof(bool)));
        }
    }
}
