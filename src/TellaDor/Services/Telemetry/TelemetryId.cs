/*
 * Defines the fixed set of telemetry channels as static instances, each pairing a numeric id with
 * a column header and a readable name. The static constructor creates every instance, with ids 0
 * to 94 in sequence. It then collects the public static fields to fill two lookup tables, one
 * keyed by id and one by header, which the two static getters read. The constructor is private, so
 * no other instances can exist. Instances compare by reference, because the class defines no
 * equality members.
 */
using System.Collections.Generic;

namespace TellaDor.Services.Telemetry
{
	/// <summary>
	/// Each number is the literal passed in the static constructor, not the field's position in the
	/// declarations, so reordering these declarations renumbers nothing.
	/// </summary>
	public class TelemetryId
	{
		/// <summary>
		/// Its header holds three ';'-separated names, so in a ';'-joined header line it spans
		/// three columns, as many as ToVector3String writes.
		/// </summary>
		public static TelemetryId UserPosition;
		public static TelemetryId Velocity;
		public static TelemetryId VelocityNormalized;
		public static TelemetryId SteerPosition;
		public static TelemetryId SteerSpeed;
		public static TelemetryId GasPedal;
		public static TelemetryId BrakePedal;
		public static TelemetryId ClutchPedal;
		public static TelemetryId GearShift;
		public static TelemetryId GearInSecuencial;
		public static TelemetryId ManualGear;
		public static TelemetryId Indicators;
		public static TelemetryId Belt;
		public static TelemetryId WarningLights;
		public static TelemetryId PositionLights;
		public static TelemetryId DipLights;
		public static TelemetryId HighBeam;
		public static TelemetryId FrontFogLights;
		public static TelemetryId RearFogLights;
		public static TelemetryId HandBrake;
		public static TelemetryId WindshieldWipers;
		public static TelemetryId MotorStatus;
		public static TelemetryId MotorRotation;
		public static TelemetryId RpmNormalized;
		public static TelemetryId MotorWTem;
		public static TelemetryId MotorOilTem;
		public static TelemetryId EngineTorque;
		public static TelemetryId Retarder;
		public static TelemetryId FuelConsumption;
		public static TelemetryId AverageFuelConsumption;
		public static TelemetryId SpeedLimit;
		public static TelemetryId BrakeTrailer;
		public static TelemetryId BusFrontDoor;
		public static TelemetryId BusBackDoors;
		public static TelemetryId TrailerDoor;
		public static TelemetryId FifthWheel;
		public static TelemetryId Range;
		public static TelemetryId Emissions;
		public static TelemetryId FuelRate;
		public static TelemetryId Abs;
		public static TelemetryId Asr;
		public static TelemetryId Esp;
		public static TelemetryId DifferentialLock;
		public static TelemetryId FrontBrake;
		public static TelemetryId RearBrake;
		public static TelemetryId Kickstand;

		public static TelemetryId Ignition;
		public static TelemetryId SnowVolume;
		public static TelemetryId AmountOfSalt;
		public static TelemetryId ShovelHeight;
		public static TelemetryId RotaryLight;
		public static TelemetryId FloatingMode;
		public static TelemetryId SaltSpread;

		public static TelemetryId RightShovelAngle;
		public static TelemetryId LeftShovelAngle;

		// Todoterreno
		public static TelemetryId Differential;
		public static TelemetryId Rolling;
		public static TelemetryId Pitching;
		public static TelemetryId TwoH;
		public static TelemetryId FourH;
		public static TelemetryId FourL;

		// Manipulador rígido
		public static TelemetryId BucketLocked;
		public static TelemetryId RabbitTurtle;
		public static TelemetryId FrontWorkLights;
		public static TelemetryId RearWorkLights;
		public static TelemetryId HandThrottle;
		public static TelemetryId Decelerator;

		//Wheel Loader
		public static TelemetryId WLBoomPosition;
		public static TelemetryId WLBucketPosition;

		//Backhoe Bulldozer
		public static TelemetryId SideShift;
		public static TelemetryId LStabilizerRatio;
		public static TelemetryId RStabilizerRatio;
		public static TelemetryId BDZBoomPosition;
		public static TelemetryId BDZBucketPosition;
		public static TelemetryId AutomaticMode;
		public static TelemetryId RipperLift;
		public static TelemetryId RipperTilt;

		//Backhoe Loader
		public static TelemetryId BLBoomPosition;
		public static TelemetryId BLBucketPosition;
		public static TelemetryId BLStickPosition;
		public static TelemetryId BLSwingPosition;
		public static TelemetryId CurrentLoadingPercent;
		public static TelemetryId SandUnloaded;
		public static TelemetryId BackhoeMode;

		public static TelemetryId FuelConsumptionInKmPerLiter;

		public static TelemetryId AverageFuelConsumptionInKmPerLiter;

		public static TelemetryId WindIntensity;
		public static TelemetryId Inclination;
		public static TelemetryId Adherence;
		public static TelemetryId TrafficIntensity;

		//Basculante
		public static TelemetryId LoadLevel;

		/// <summary>
		/// This is separate from RpmNormalized (23) and has its own id, 91, and its own header,
		/// "RPM".
		/// </summary>
		public static TelemetryId RPM;
		public static TelemetryId EnginePower;
		public static TelemetryId AutomaticGear;
		public static TelemetryId ExtendedRamp;

		// No tocar la posición de los Ids ya que están relacionados con los databus Keys existentes.

		private readonly int id;
		/// <summary>
		/// Numeric key used by GetTelemetryById. It must be unique across all instances, or the
		/// static constructor fails on the duplicate Add.
		/// </summary>
		public int Id
		{
			get { return id; }
		}

		private readonly string header;
		/// <summary>
		/// Column text for telemetry output and the key for GetTelemetryByHeader. It can differ
		/// from Name: id 12 has the header "Belt_T" and the name "Belt".
		/// </summary>
		public string Header
		{
			get { return header; }
		}
		
		private readonly string name;
		/// <summary>
		/// Readable label. Neither lookup uses it, so a repeated name does not break
		/// initialization.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Both tables are filled once in the static constructor and only read afterwards. They
		/// hold the same instances under different keys.
		/// </summary>
		private static Dictionary<int, TelemetryId> indexToTelemetryId;
		private static Dictionary<string, TelemetryId> headerToTelemetryId;
		
		/// <summary>
		/// Private, so the static constructor is the only place instances are made, and the set of
		/// ids is closed.
		/// </summary>
		private TelemetryId(int id, string header, string name)
		{
			this.id = id;
			this.header = header;
			this.name = name;
		}


		/// <summary>
		/// Runs once, before the type is first used. An exception here, such as from a duplicate id
		/// or header, surfaces as TypeInitializationException and leaves the type unusable for the
		/// rest of the run.
		/// </summary>
		static TelemetryId()
		{
			// The next free number after ExtendedRamp (94) is 95. Reusing any number at or below
			// 94 makes this constructor throw.
			UserPosition = new TelemetryId (0, "PosX;PosY;PosZ", "UserPosition");
			// GetTelemetryById(1) and GetTelemetryByHeader("Speed") both return this Velocity
			// instance.
			Velocity = new TelemetryId (1, "Speed", "Velocity");
			VelocityNormalized = new TelemetryId (2, "SpeedNormalized", "VelocityNormalized");
			SteerPosition = new TelemetryId (3, "SteerPos", "SteerPosition");
			SteerSpeed = new TelemetryId (4, "SteerSpeed", "SteerSpeed");
			// GasPedal, BrakePedal and ClutchPedal have the headers Pedal1Pos, Pedal2Pos and
			// Pedal3Pos. Header lookups need these exact strings, not the field names.
			GasPedal = new TelemetryId (5, "Pedal1Pos", "GasPedal");
			BrakePedal = new TelemetryId (6, "Pedal2Pos", "BrakePedal");
			ClutchPedal = new TelemetryId (7, "Pedal3Pos", "ClutchPedal");
			GearShift = new TelemetryId (8, "GearShift", "GearShift");
			GearInSecuencial = new TelemetryId (9, "SequentialGear", "GearInSecuencial");
			ManualGear = new TelemetryId (10, "ManualGear", "ManualGear");
			Indicators = new TelemetryId (11, "Indicators", "Indicators");
			Belt = new TelemetryId (12, "Belt_T", "Belt");
			WarningLights = new TelemetryId (13, "WarningLights", "WarningLights");
			PositionLights = new TelemetryId (14, "PositionLights", "PositionLights");
			DipLights = new TelemetryId (15, "DipLights", "DipLights");
			HighBeam = new TelemetryId (16, "HighBeam", "HighBeam");
			FrontFogLights = new TelemetryId (17, "FrontFog", "FrontFogLights");
			RearFogLights = new TelemetryId (18, "BackFog", "RearFogLights");
			HandBrake = new TelemetryId (19, "HandBrake", "HandBrake");
			WindshieldWipers = new TelemetryId (20, "WindshieldWipers", "WindshieldWipers");
			MotorStatus = new TelemetryId (21, "MotorStatus", "MotorStatus");
			MotorRotation = new TelemetryId (22, "MotorRotation", "MotorRotation");
			RpmNormalized = new TelemetryId (23, "RPM_NORM", "RpmNormalized");
			MotorWTem = new TelemetryId (24, "MotorWTem", "MotorWTemperature");
			MotorOilTem = new TelemetryId (25, "MotorOilTem", "MotorOilTemperature");
			EngineTorque = new TelemetryId (26, "TorqueCurrent", "EngineTorque");
			Retarder = new TelemetryId (27, "RetarderLevel", "Retarder");
			FuelConsumption = new TelemetryId (28, "CurFuelConsumption", "FuelConsumption");
			AverageFuelConsumption = new TelemetryId (29, "AvgFuelConsumption", "AverageFuelConsumption");
			SpeedLimit = new TelemetryId (30, "SpeedLimit", "SpeedLimit");

			BrakeTrailer = new TelemetryId (31, "BrakeTrailer", "BrakeTrailer");
			BusFrontDoor = new TelemetryId (32, "BusFrontDoor", "BusFrontDoor");
			BusBackDoors = new TelemetryId (33, "BusBackDoors", "BusBackDoors");
			TrailerDoor = new TelemetryId (34, "TrailerDoor", "TrailerDoor");
			FifthWheel = new TelemetryId (35, "FifthWheel", "FifthWheel");
			Range = new TelemetryId (36, "Range", "Range");
			Emissions = new TelemetryId (37, "Emissions", "Emissions");
			FuelRate = new TelemetryId (38, "FuelRate", "FuelRate");

			Abs = new TelemetryId (39, "Abs_T", "Abs");
			Asr = new TelemetryId (40, "Asr_T", "Asr");
			Esp = new TelemetryId (41, "Esp_T", "Esp");
			DifferentialLock = new TelemetryId (42, "DifferentialLock", "DifferentialLock");
			FrontBrake = new TelemetryId (43, "FrontBrake", "FrontBrake");
			RearBrake = new TelemetryId (44, "RearBrake", "RearBrake");
			Kickstand = new TelemetryId (45, "Kickstand", "Kickstand");

			Ignition = new TelemetryId (46, "Ignition", "Ignition");
			SnowVolume = new TelemetryId (47, "SnowVolume", "SnowVolume");
			AmountOfSalt = new TelemetryId (48, "AmountOfSalt", "AmountOfSalt");
			ShovelHeight = new TelemetryId (49, "ShovelHeight", "ShovelHeight");
			RotaryLight = new TelemetryId (50, "RotaryLight", "RotaryLight");
			FloatingMode = new TelemetryId (51, "FloatingMode", "FloatingMode");
			SaltSpread = new TelemetryId (52, "SaltSpread", "SaltSpread");

			RightShovelAngle = new TelemetryId(53, "RightShovelAngle", "RightShovelAngle");
			LeftShovelAngle = new TelemetryId(54, "LeftShovelAngle", "LeftShovelAngle");

			Differential = new TelemetryId (55, "Differential", "Differential");
			Rolling = new TelemetryId (56, "Rolling", "Rolling");
			Pitching = new TelemetryId (57, "Pitching", "Pitching");
			TwoH = new TelemetryId (58, "TwoH", "TwoH");
			FourH = new TelemetryId (59, "FourH", "FourH");
			FourL = new TelemetryId (60, "FourL", "FourL");

			// Several headers from here on are short forms such as "BuckLock" and "RabTurt", while
			// Name keeps the longer text.
			BucketLocked = new TelemetryId (61, "BuckLock", "BucketLocked");
			RabbitTurtle = new TelemetryId (62, "RabTurt", "RabbitTurtle");
			FrontWorkLights = new TelemetryId (63, "FWorkLights", "FrontWorkLights");
			RearWorkLights = new TelemetryId (64, "RWorkLights", "RearWorkLights");
			HandThrottle = new TelemetryId (65, "HandThrott", "HandTrottle");
			Decelerator = new TelemetryId (66, "Decel", "Decelerator");

			WLBoomPosition = new TelemetryId(67, "WLBoom", "WLBoomPosition");
			WLBucketPosition = new TelemetryId(68, "WLBucket", "WLBucketPosition");

			SideShift = new TelemetryId(69, "SideShift", "SideShift");
			LStabilizerRatio = new TelemetryId(70, "LStabilizer", "LStabilizerRatio");
			RStabilizerRatio = new TelemetryId(71, "RStabilizer", "RStabilizerRatio");
			BDZBoomPosition = new TelemetryId(72, "BDZBoom", "BDZBoomPosition");
			BDZBucketPosition = new TelemetryId(73, "BDZBucket", "BDZBucketPosition");
			AutomaticMode = new TelemetryId(74, "AutoMode", "AutomaticMode");
			RipperLift = new TelemetryId(75, "RipperLift", "RipperLift");
			RipperTilt = new TelemetryId(76, "RipperTilt", "RipperTilt");

			BLBoomPosition = new TelemetryId(77, "BLBoom", "BLBoomPosition");
			BLBucketPosition = new TelemetryId(78, "BLBucket", "BLBucketPosition");
			BLStickPosition = new TelemetryId(79, "BLStick", "BLStickPosition");
			BLSwingPosition = new TelemetryId(80, "BLSwing", "BLSwingPosition");
			CurrentLoadingPercent = new TelemetryId(81, "LoadPercent", "CurrentLoadingPercent");
			SandUnloaded = new TelemetryId(82, "SandUnload", "SandUnloaded");
			BackhoeMode = new TelemetryId(83, "BackhoeMode", "BackhoeMode");

			// These headers, "FuelConsumpInKmPerL" and "AvFuelConsumpInKmPerL", are distinct from
			// those of ids 28 and 29, which are "CurFuelConsumption" and "AvgFuelConsumption".
			FuelConsumptionInKmPerLiter = new TelemetryId(84, "FuelConsumpInKmPerL", "FuelConsumptionInKmPerLiter");
			AverageFuelConsumptionInKmPerLiter = new TelemetryId(85, "AvFuelConsumpInKmPerL", "AverageFuelConsumptionInKmPerLiter");

			WindIntensity = new TelemetryId(86, "WindIntensity", "WindIntensity");
			Inclination = new TelemetryId(87, "Inclination", "Inclination");
			Adherence = new TelemetryId(88, "Adherence", "Adherence");
			TrafficIntensity = new TelemetryId(89, "TrafficIntensity", "TrafficIntensity");

			LoadLevel = new TelemetryId(90, "LoadLevel", "LoadLevel");

			RPM = new TelemetryId(91, "RPM", "RPM");
			EnginePower = new TelemetryId(92, "EnginePower", "EnginePower");
			AutomaticGear = new TelemetryId(93, "AutomaticGear", "AutomaticGear");
			ExtendedRamp = new TelemetryId(94, "ExtendedRamp", "ExtendedRamp");

			// The tables are built only after every field above is assigned, so the loop reads the
			// created instances.
			indexToTelemetryId = new Dictionary<int, TelemetryId>();
			headerToTelemetryId = new Dictionary<string, TelemetryId>();

			// The entries come from the type's public static fields rather than from a
			// hand-written list. A new channel therefore needs a field and an assignment above to
			// reach both tables.
			List<TelemetryId> idList = ReflectionUtils.GetAllPublicStaticFieldsInType<TelemetryId>();
			foreach (TelemetryId id in idList)
			{
				// Dictionary.Add throws on a repeated key, so two fields that share an id or a
				// header stop initialization.
				indexToTelemetryId.Add(id.Id, id);
				headerToTelemetryId.Add(id.Header, id);
			}
		}

		public static TelemetryId GetTelemetryById(int id)
		{
			// The indexer throws KeyNotFoundException for a number with no entry, such as 95 or
			// -1. There is no fallback.
			return indexToTelemetryId[id];
		}
		
		public static TelemetryId GetTelemetryByHeader(string header)
		{
			// The match is exact and case-sensitive: "Speed" finds Velocity but "speed" throws
			// KeyNotFoundException. UserPosition is found only by the full "PosX;PosY;PosZ".
			return headerToTelemetryId[header];
		}
	}	
}
