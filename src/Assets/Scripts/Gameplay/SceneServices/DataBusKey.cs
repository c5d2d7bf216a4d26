// The project's data-bus keys: one named key per published vehicle, cabin, environment and exercise value.
// Keys compare by id; the name is the key's text (LiveDataBusService.TryRead(string) looks keys up by it).
public sealed class DataBusKey
{
    public readonly int id;
    public readonly string key;

    private DataBusKey(int id, string key)
    {
        this.id = id;
        this.key = key;
    }

    public override bool Equals(object obj)
    {
        DataBusKey other = obj as DataBusKey;
        return other != null && other.id == id;
    }

    public override int GetHashCode()
    {
        return id;
    }

    public override string ToString()
    {
        return key;
    }

    public static readonly DataBusKey Abs = new DataBusKey(1, "Abs");
    public static readonly DataBusKey AccumulateEmissions = new DataBusKey(2, "AccumulateEmissions");
    public static readonly DataBusKey AccumulatedConsumption = new DataBusKey(3, "AccumulatedConsumption");
    public static readonly DataBusKey Adherence = new DataBusKey(4, "Adherence");
    public static readonly DataBusKey AmountOfSalt = new DataBusKey(5, "AmountOfSalt");
    public static readonly DataBusKey Asr = new DataBusKey(6, "Asr");
    public static readonly DataBusKey AsrEngaged = new DataBusKey(7, "AsrEngaged");
    public static readonly DataBusKey AutomaticGear = new DataBusKey(8, "AutomaticGear");
    public static readonly DataBusKey Autonomy = new DataBusKey(9, "Autonomy");
    public static readonly DataBusKey AverageFuelConsumption = new DataBusKey(10, "AverageFuelConsumption");
    public static readonly DataBusKey AverageFuelConsumptionInKmPerLiter = new DataBusKey(11, "AverageFuelConsumptionInKmPerLiter");
    public static readonly DataBusKey AverageVelocity = new DataBusKey(12, "AverageVelocity");
    public static readonly DataBusKey BHLSideshift = new DataBusKey(13, "BHLSideshift");
    public static readonly DataBusKey BackWorkLights = new DataBusKey(14, "BackWorkLights");
    public static readonly DataBusKey BackhoeMode = new DataBusKey(15, "BackhoeMode");
    public static readonly DataBusKey BatteryFailure = new DataBusKey(16, "BatteryFailure");
    public static readonly DataBusKey BatteryLevel = new DataBusKey(17, "BatteryLevel");
    public static readonly DataBusKey BeamLights = new DataBusKey(18, "BeamLights");
    public static readonly DataBusKey Belt = new DataBusKey(19, "Belt");
    public static readonly DataBusKey BladeBoom = new DataBusKey(20, "BladeBoom");
    public static readonly DataBusKey BladeBucket = new DataBusKey(21, "BladeBucket");
    public static readonly DataBusKey BlockedDoor = new DataBusKey(22, "BlockedDoor");
    public static readonly DataBusKey BrakePedal = new DataBusKey(23, "BrakePedal");
    public static readonly DataBusKey BrakePressure = new DataBusKey(24, "BrakePressure");
    public static readonly DataBusKey BreakDoor = new DataBusKey(25, "BreakDoor");
    public static readonly DataBusKey Breakdown = new DataBusKey(26, "Breakdown");
    public static readonly DataBusKey BrokenRearview = new DataBusKey(27, "BrokenRearview");
    public static readonly DataBusKey BrokenWheel = new DataBusKey(28, "BrokenWheel");
    public static readonly DataBusKey BusBackDoors = new DataBusKey(29, "BusBackDoors");
    public static readonly DataBusKey BusFrontDoor = new DataBusKey(30, "BusFrontDoor");
    public static readonly DataBusKey CargoFillRate = new DataBusKey(31, "CargoFillRate");
    public static readonly DataBusKey CargoInVehicle = new DataBusKey(32, "CargoInVehicle");
    public static readonly DataBusKey ClutchPedal = new DataBusKey(33, "ClutchPedal");
    public static readonly DataBusKey Decelerator = new DataBusKey(34, "Decelerator");
    public static readonly DataBusKey DifferentialLock = new DataBusKey(35, "DifferentialLock");
    public static readonly DataBusKey DistanceTraveled = new DataBusKey(36, "DistanceTraveled");
    public static readonly DataBusKey Doors = new DataBusKey(37, "Doors");
    public static readonly DataBusKey DumpPosition = new DataBusKey(38, "DumpPosition");
    public static readonly DataBusKey Emissions = new DataBusKey(39, "Emissions");
    public static readonly DataBusKey EnginePower = new DataBusKey(40, "EnginePower");
    public static readonly DataBusKey EngineRunning = new DataBusKey(41, "EngineRunning");
    public static readonly DataBusKey EngineTemperature = new DataBusKey(42, "EngineTemperature");
    public static readonly DataBusKey EngineTorque = new DataBusKey(43, "EngineTorque");
    public static readonly DataBusKey Esp = new DataBusKey(44, "Esp");
    public static readonly DataBusKey EspEngaged = new DataBusKey(45, "EspEngaged");
    public static readonly DataBusKey ExcavatorBoom = new DataBusKey(46, "ExcavatorBoom");
    public static readonly DataBusKey ExcavatorBucket = new DataBusKey(47, "ExcavatorBucket");
    public static readonly DataBusKey ExtendedRamp = new DataBusKey(48, "ExtendedRamp");
    public static readonly DataBusKey FifthWheel = new DataBusKey(49, "FifthWheel");
    public static readonly DataBusKey FillRate = new DataBusKey(50, "FillRate");
    public static readonly DataBusKey FloatingMode = new DataBusKey(51, "FloatingMode");
    public static readonly DataBusKey ForwardShift = new DataBusKey(52, "ForwardShift");
    public static readonly DataBusKey FourH = new DataBusKey(53, "FourH");
    public static readonly DataBusKey FourL = new DataBusKey(54, "FourL");
    public static readonly DataBusKey FrontBrake = new DataBusKey(55, "FrontBrake");
    public static readonly DataBusKey FrontFogLights = new DataBusKey(56, "FrontFogLights");
    public static readonly DataBusKey FrontWorkLights = new DataBusKey(57, "FrontWorkLights");
    public static readonly DataBusKey FuelConsumption = new DataBusKey(58, "FuelConsumption");
    public static readonly DataBusKey FuelConsumptionInKmPerLiter = new DataBusKey(59, "FuelConsumptionInKmPerLiter");
    public static readonly DataBusKey FuelFailure = new DataBusKey(60, "FuelFailure");
    public static readonly DataBusKey FuelRate = new DataBusKey(61, "FuelRate");
    public static readonly DataBusKey FullBeamLights = new DataBusKey(62, "FullBeamLights");
    public static readonly DataBusKey GasPedal = new DataBusKey(63, "GasPedal");
    public static readonly DataBusKey Gear = new DataBusKey(64, "GEARSHIFTS"); // StatistCounter compares it with the gear-shift statistic's header
    public static readonly DataBusKey GearInSecuencial = new DataBusKey(65, "GearInSecuencial");
    public static readonly DataBusKey HandAccelerator = new DataBusKey(66, "HandAccelerator");
    public static readonly DataBusKey HandBrake = new DataBusKey(67, "HandBrake");
    public static readonly DataBusKey IdleControl = new DataBusKey(68, "IdleControl");
    public static readonly DataBusKey IgnitionKey = new DataBusKey(69, "IgnitionKey");
    public static readonly DataBusKey Inclination = new DataBusKey(70, "Inclination");
    public static readonly DataBusKey Infraction = new DataBusKey(71, "Infraction");
    public static readonly DataBusKey IsAutomatic = new DataBusKey(72, "IsAutomatic");
    public static readonly DataBusKey IsContraRotating = new DataBusKey(73, "IsContraRotating");
    public static readonly DataBusKey IsGearboxShifting = new DataBusKey(74, "IsGearboxShifting");
    public static readonly DataBusKey IsManual = new DataBusKey(75, "IsManual");
    public static readonly DataBusKey IsPreselectedGear = new DataBusKey(76, "IsPreselectedGear");
    public static readonly DataBusKey IsTrailerBrake = new DataBusKey(77, "IsTrailerBrake");
    public static readonly DataBusKey IsTrailerDoorOpen = new DataBusKey(78, "IsTrailerDoorOpen");
    public static readonly DataBusKey IsTriyingMoveFasterThanSpeedLimit = new DataBusKey(79, "IsTriyingMoveFasterThanSpeedLimit");
    public static readonly DataBusKey KickStand = new DataBusKey(80, "KickStand");
    public static readonly DataBusKey LeftBlinkerLights = new DataBusKey(81, "LeftBlinkerLights");
    public static readonly DataBusKey LeftShovelAngle = new DataBusKey(82, "LeftShovelAngle");
    public static readonly DataBusKey LeftStabilizerRatio = new DataBusKey(83, "LeftStabilizerRatio");
    public static readonly DataBusKey Lift = new DataBusKey(84, "Lift");
    public static readonly DataBusKey LockedBucket = new DataBusKey(85, "LockedBucket");
    public static readonly DataBusKey LowCooling = new DataBusKey(86, "LowCooling");
    public static readonly DataBusKey MaterialUnloadedOnCrusher = new DataBusKey(87, "MaterialUnloadedOnCrusher");
    public static readonly DataBusKey MaxPitching = new DataBusKey(88, "MaxPitching");
    public static readonly DataBusKey MaxRolling = new DataBusKey(89, "MaxRolling");
    public static readonly DataBusKey MeanEmissions = new DataBusKey(90, "MeanEmissions");
    public static readonly DataBusKey MotorOilPressure = new DataBusKey(91, "MotorOilPressure");
    public static readonly DataBusKey MotorOilTem = new DataBusKey(92, "MotorOilTem");
    public static readonly DataBusKey MotorPreheating = new DataBusKey(93, "MotorPreheating");
    public static readonly DataBusKey MotorStatus = new DataBusKey(94, "MotorStatus");
    public static readonly DataBusKey MotorWTem = new DataBusKey(95, "MotorWTem");
    public static readonly DataBusKey Odometer = new DataBusKey(96, "Odometer");
    public static readonly DataBusKey OilFailure = new DataBusKey(97, "OilFailure");
    public static readonly DataBusKey OilLevel = new DataBusKey(98, "OilLevel");
    public static readonly DataBusKey Pitching = new DataBusKey(99, "Pitching");
    public static readonly DataBusKey PositionLights = new DataBusKey(100, "PositionLights");
    public static readonly DataBusKey RPM = new DataBusKey(101, "RPM");
    public static readonly DataBusKey RabbitMode = new DataBusKey(102, "RabbitMode");
    public static readonly DataBusKey Range = new DataBusKey(103, "Range");
    public static readonly DataBusKey RearBrake = new DataBusKey(104, "RearBrake");
    public static readonly DataBusKey RearFogLights = new DataBusKey(105, "RearFogLights");
    public static readonly DataBusKey Retarder = new DataBusKey(106, "Retarder");
    public static readonly DataBusKey RightBlinkerLights = new DataBusKey(107, "RightBlinkerLights");
    public static readonly DataBusKey RightShovelAngle = new DataBusKey(108, "RightShovelAngle");
    public static readonly DataBusKey RightStabilizerRatio = new DataBusKey(109, "RightStabilizerRatio");
    public static readonly DataBusKey RipperLift = new DataBusKey(110, "RipperLift");
    public static readonly DataBusKey RipperTilt = new DataBusKey(111, "RipperTilt");
    public static readonly DataBusKey RocksUnloadedOnDumper = new DataBusKey(112, "RocksUnloadedOnDumper");
    public static readonly DataBusKey RocksUnloadedOnGround = new DataBusKey(113, "RocksUnloadedOnGround");
    public static readonly DataBusKey Rolling = new DataBusKey(114, "Rolling");
    public static readonly DataBusKey RpmNormalized = new DataBusKey(115, "RpmNormalized");
    public static readonly DataBusKey SaltSpread = new DataBusKey(116, "SaltSpread");
    public static readonly DataBusKey SandUnloadedOnDumper = new DataBusKey(117, "SandUnloadedOnDumper");
    public static readonly DataBusKey SandUnloadedOnGround = new DataBusKey(118, "SandUnloadedOnGround");
    public static readonly DataBusKey ShovelHeight = new DataBusKey(119, "ShovelHeight");
    public static readonly DataBusKey SideShift = new DataBusKey(120, "SideShift");
    public static readonly DataBusKey SnowVolume = new DataBusKey(121, "SnowVolume");
    public static readonly DataBusKey SnowVolumeAccumulated = new DataBusKey(122, "SnowVolumeAccumulated");
    public static readonly DataBusKey SnowplowEmergencyLights = new DataBusKey(123, "SnowplowEmergencyLights");
    public static readonly DataBusKey SnowplowRotaryLights = new DataBusKey(124, "SnowplowRotaryLights");
    public static readonly DataBusKey StabilitySensor = new DataBusKey(125, "StabilitySensor");
    public static readonly DataBusKey StatusRamp = new DataBusKey(126, "StatusRamp");
    public static readonly DataBusKey SteerPosition = new DataBusKey(127, "SteerPosition");
    public static readonly DataBusKey Stick = new DataBusKey(128, "Stick");
    public static readonly DataBusKey StopBrake = new DataBusKey(129, "StopBrake");
    public static readonly DataBusKey StopRequestedByCommon = new DataBusKey(130, "StopRequestedByCommon");
    public static readonly DataBusKey StopRequestedByHandicapped = new DataBusKey(131, "StopRequestedByHandicapped");
    public static readonly DataBusKey SufficientMeanSpeed = new DataBusKey(132, "SufficientMeanSpeed");
    public static readonly DataBusKey SufficientSpeed = new DataBusKey(133, "SufficientSpeed");
    public static readonly DataBusKey Swing = new DataBusKey(134, "Swing");
    public static readonly DataBusKey TargetSpeedInKmH = new DataBusKey(135, "TargetSpeedInKmH");
    public static readonly DataBusKey Tilt = new DataBusKey(136, "Tilt");
    public static readonly DataBusKey TimeTravelInMinutes = new DataBusKey(137, "TimeTravelInMinutes");
    public static readonly DataBusKey TimeTravelInSeconds = new DataBusKey(138, "TimeTravelInSeconds");
    public static readonly DataBusKey TirePressureFailure = new DataBusKey(139, "TirePressureFailure");
    public static readonly DataBusKey TrafficIntensity = new DataBusKey(140, "TrafficIntensity");
    public static readonly DataBusKey Transfer = new DataBusKey(141, "Transfer");
    public static readonly DataBusKey TurtleMode = new DataBusKey(142, "TurtleMode");
    public static readonly DataBusKey TwoH = new DataBusKey(143, "TwoH");
    public static readonly DataBusKey UserPosition = new DataBusKey(144, "UserPosition");
    public static readonly DataBusKey VehicleStaticInfo = new DataBusKey(145, "VehicleStaticInfo");
    public static readonly DataBusKey Velocity = new DataBusKey(146, "Velocity");
    public static readonly DataBusKey VelocityNormalized = new DataBusKey(147, "VelocityNormalized");
    public static readonly DataBusKey WarningLights = new DataBusKey(148, "WarningLights");
    public static readonly DataBusKey WheelLoaderBoom = new DataBusKey(149, "WheelLoaderBoom");
    public static readonly DataBusKey WheelLoaderBucket = new DataBusKey(150, "WheelLoaderBucket");
    public static readonly DataBusKey WindIntensity = new DataBusKey(151, "WindIntensity");
    public static readonly DataBusKey Wipers = new DataBusKey(152, "Wipers");
    public static readonly DataBusKey WrongGearShift = new DataBusKey(153, "WrongGearShift");
}
