/*
 * Turns the exercise's string parameters into ParsedSettings for the motor vehicle and for each
 * trailer, and into wind settings kept as strings. InitializeInScene either parses at once or
 * waits for the context's validation event. LoadParameters then applies the instructor-mode
 * overrides, runs Parse and raises OnServiceReady. Parse must start with GetVehicleType, which
 * builds creationSettings and the ParsedSettings objects that every later step writes into. Each
 * enum-like parameter is matched by exact string against a menu array and mapped by index to a
 * parallel value array, with a fixed default when the key is missing or unmatched; the public
 * FromDynamicsToMenu methods map the other way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VehicleDatabase;
using VehicleDynamics;
using static VehicleDynamics.Cargo;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.SimulatorModes;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using Id = VehicleMeshDescriptor.Skin.Id;

namespace VehicleFactory
{
	public partial class VehicleConfigurationParserService : AbstractService, IVehicleConfigurationParserService
	{
		/// <summary>
		/// Exact, case-sensitive values accepted for TRANSMISSION_TYPE; any other value falls back
		/// to automatic.
		/// </summary>
		const string AUTOMATIC_TRANSMISSION = "AUTOMATIC";
		const string MANUAL_TRANSMISSION = "MANUAL";
		/// <summary>
		/// The only values ParseBool recognises; any other string leaves the caller's default.
		/// </summary>
		const string ACTIVATE = "ACTIVATE";
		const string DEACTIVATE = "DEACTIVATE";

		/// <summary>
		/// Holds the motor vehicle first, then the trailers in UserVehicle.Trailers order. These
		/// are the same objects as MotorVehicleParsedSettings and TrailersCreationSettings, so a
		/// write through one list reaches both views.
		/// </summary>
		List<ParsedSettings> creationSettings;

		IContextService context;
		ISimulatorModes simMode;
		IConfiguration configuration;
		IVehicleDatabaseService vehicleDb;

		/// <summary>
		/// Set in LoadParameters; the Parse helpers return their defaults while it is null.
		/// </summary>
		Dictionary<string, string> parameters;

		/// <summary>
		/// Results of the last parse, copied into every ParsedSettings entry.
		/// </summary>
		VehiclePhysics.Gearbox.Type gearboxType;
		Id skin;
		float loadPercentage;

		/// <summary>
		/// Wind values stay as menu strings rather than enums, and each one is an entry of its menu
		/// array below.
		/// </summary>
		public string WindIntesity { get; private set; }
        public string WindDirection { get; private set; }
        public string WindSpace { get; private set; }


        public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;

		public ParsedSettings MotorVehicleParsedSettings { get; private set; }

		public List<ParsedSettings> TrailersCreationSettings { get; private set; }

		public UserVehicleHelper UserVehicle { get; private set; }
		/// <summary>
		/// Reads UserVehicle, so it is only usable after parsing.
		/// </summary>
		public int TrailerCount => UserVehicle.Trailers.Count;

		/// <summary>
		/// Each menu array is parallel to the value array it is used with: the index of the matched
		/// string picks the value. For example, LAT_POSITION_CHARGE = "LEFT" matches index 2 and
		/// yields LoadPosition.Inferior. Reordering either array changes the mapping, and a menu
		/// array longer than its partner would index past the end.
		/// </summary>
		readonly string[] menuLongitudinalLoad = { "FRONT", "MIDDLE", "BACK" };
		readonly string[] menuLateralLoad = { "RIGHT", "MIDDLE", "LEFT" };
		readonly string[] menuVerticalLoad = { "TOP", "UNIFORM", "BOTTOM" };
		readonly LoadPosition[] loadPositions = { LoadPosition.Superior, LoadPosition.Middle, LoadPosition.Inferior };
		readonly string[] menuViscosity = { "LOW", "MEDIUM", "HIGH" };
		readonly ViscosityMode[] viscosities = { ViscosityMode.Low, ViscosityMode.Medium, ViscosityMode.High };

 		/// <summary>
 		/// These are only checked by ParseKey, which returns the matching string itself.
 		/// </summary>
 		readonly string[] menuWindIntensity = { "NONE", "LOW", "MODERATE", "HIGH" };
        readonly string[] menuWindDirection = { "NORTH", "EAST", "WEST", "SOUTH" };
        readonly string[] menuWindSpace = { "WORLD", "SELF" };

        public VehicleConfigurationParserService(IContextService context,
			IConfiguration configuration,
			ISimulatorModes simMode,
			IVehicleDatabaseService db,
			ServiceHelper serviceHelper) : base(serviceHelper)
		{
			this.simMode = simMode;
			this.context = context;
			this.configuration = configuration;
			vehicleDb = db;
		}

		/// <summary>
		/// Both lists are created by GetVehicleType, so this expects a completed parse; afterwards
		/// they are null until the next LoadParameters.
		/// </summary>
		public void FinalizeInScene()
		{
			creationSettings.Clear();
			TrailersCreationSettings.Clear();
			creationSettings = null;
			TrailersCreationSettings = null;
		}

		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			// When CheckInstance reports true, the failure event is raised with the
			// already-initialized message and nothing is parsed or subscribed.
			if (CheckInstance())
			{
				OnServiceFailed?.Invoke(this, 19, 1,
					string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
				return;
			}

			// If the parameters are not yet valid, parsing is deferred to the validation event.
			if (context.ExerciseParametersAreValid())
				LoadParameters();
			else
				context.OnExerciseParametersValidated += OnLoadParametersValidated;
		}

		void OnLoadParametersValidated()
		{
			// Unsubscribing first makes the handler run once per subscription.
			context.OnExerciseParametersValidated -= OnLoadParametersValidated;
			LoadParameters();
		}

		void LoadParameters()
		{
			// The instructor overrides below write into the dictionary returned here.
			parameters = context.OriginalExerciseParameteres;
			CheckIfPiAndOverrideParametersIfNecessary();
			Parse();

			// The ready flag is set before the event is raised, so listeners already see the
			// service as ready.
			IsServiceReady = true;
			NotifyReady();
		}

		void CheckIfPiAndOverrideParametersIfNecessary()
		{
			// In instructor mode, the exercise's transmission and vehicle choices are replaced by
			// the instructor configuration.
			if (simMode.IsInstructorMode())
			{
				// The enum name is stored as it is, and ParseGearboxType only recognises MANUAL
				// and AUTOMATIC, so any other name ends up automatic.
				parameters["TRANSMISSION_TYPE"] =
#pragma warning disable 162
					Enum.GetName(typeof(TransmissionType), configuration.ConfigurationInstructor.ProductInstVehicleTransmission);
#pragma warning restore 162
				string vehicle;
				try
				{
					vehicle = configuration.ConfigurationInstructor.ProductInstructorVehicle;
				}
				catch (SMKException)
				{
					//	Default vehicle if the configuration does not return it
					vehicle = "MICROBUS";
				}
				// An empty or null vehicle becomes the key "ERROR"; if that key has no match,
				// ParseVehicleType falls back to database id 0.
				parameters["VEHICLE_TYPE"] = string.IsNullOrEmpty(vehicle) ? "ERROR" : vehicle;
            }
		}

		void Parse()
		{
			// Must run first: it creates creationSettings and the ParsedSettings objects that
			// every later step writes into.
			GetVehicleType();
			GetSkin();
			GetGearboxType();
			GetCargoSettings();
			GetLoadPercentage();
			GetAids();
			GetEmbeddedSystems();
			GetWindSettings();
		}

		void GetVehicleType()
		{
			// Also used by TrailerCount and by the trailer loop below.
			UserVehicle = ParseVehicleType();

			creationSettings = new List<ParsedSettings>();

			MotorVehicleParsedSettings = new ParsedSettings();
			MotorVehicleParsedSettings.id = UserVehicle.MotorVehicle.Id;
			creationSettings.Add(MotorVehicleParsedSettings);

			TrailersCreationSettings = new List<ParsedSettings>();
			// Each trailer entry is added to both lists as the same object.
			foreach (var data in UserVehicle.Trailers)
			{
				var settingsItem = new ParsedSettings();
				settingsItem.id = data.Id;
				creationSettings.Add(settingsItem);
				TrailersCreationSettings.Add(settingsItem);
			}
		}

		UserVehicleHelper ParseVehicleType()
		{
			string value = string.Empty;
			UserVehicleHelper result = null;
			// A missing key and a lookup returning null both end at the database entry with id 0.
			if (parameters.TryGetValue("VEHICLE_TYPE", out value))
			{
				result = vehicleDb.GetByMenuKey(value);
			}

			result = result ?? vehicleDb.GetById(0);

			return result;
		}

		void GetSkin()
		{
			skin = ParseSkin();
			creationSettings.ForEach((data) => data.skin = skin);
		}

		Id ParseSkin()
		{
			string value = string.Empty;
			// Exact, case-sensitive match; LIQUID, PASSENGERS, GRAIN, an unknown value or a
			// missing key all give Id.Default.
			if (parameters.TryGetValue("CHARGE_TYPE", out value))
			{
				if (string.Equals(value, "LIQUID"))
				{
					return Id.Default;
				}
				else if (string.Equals(value, "DANGEROUS_LIQUID"))
				{
					return Id.Dangerous;
				}
				else if (string.Equals(value, "DIVISIBLE_SOLID"))
				{
					return Id.Divisible;
				}
				else if (string.Equals(value, "INDIVISIBLE_SOLID"))
				{
					return Id.Indivisible;
				}
				else if (string.Equals(value, "LIVING_SOLID"))
				{
					return Id.Living;
				}
				else if (string.Equals(value, "PASSENGERS"))
				{
					return Id.Default;
				}
				else if (string.Equals(value, "GRAIN"))
				{
					return Id.Default;
				}
			}
			return Id.Default;
		}

		void GetGearboxType()
		{
			gearboxType = ParseGearboxType();
			creationSettings.ForEach((v) => v.gearboxType = gearboxType);
		}

		VehiclePhysics.Gearbox.Type ParseGearboxType()
		{
			// A null dictionary, a missing key or any other value returns automatic.
			if (parameters != null)
			{
				string value = string.Empty;
				if (parameters.TryGetValue("TRANSMISSION_TYPE", out value))
				{
					if (value == MANUAL_TRANSMISSION)
					{
						return VehiclePhysics.Gearbox.Type.Manual;
					}
					else if (value == AUTOMATIC_TRANSMISSION)
					{
						return VehiclePhysics.Gearbox.Type.Automatic;
					}
				}
			}
			return VehiclePhysics.Gearbox.Type.Automatic;
		}

		void GetCargoSettings()
		{
			// Defaults differ by axis: lateral and longitudinal fall back to Middle, vertical to
			// Inferior.
			var lateralLoadPosition = ParseLoadPosition("LAT_POSITION_CHARGE", menuLateralLoad, LoadPosition.Middle);
			var verticalLoadPosition = ParseLoadPosition("VERT_POSITION_CHARGE", menuVerticalLoad, LoadPosition.Inferior);
			var longitudinalLoadPosition = ParseLoadPosition("POSITION_CHARGE", menuLongitudinalLoad, LoadPosition.Middle);
			// Viscosity falls back to Low.
			var viscosity = ParseViscosity();
			foreach (var config in creationSettings)
			{
				config.lateralLoadPosition = lateralLoadPosition;
				config.verticalLoadPosition = verticalLoadPosition;
				config.longitudinalLoadPosition = longitudinalLoadPosition;
				config.viscosity = viscosity;
			}
		}

		LoadPosition ParseLoadPosition(string menuKey, string[] options, LoadPosition posDefault = LoadPosition.Middle)
		{
			return ParseKeyInArrayAndReturnIndexInOtherArray(menuKey, options, loadPositions, posDefault);
		}

		ViscosityMode ParseViscosity()
		{
			return ParseKeyInArrayAndReturnIndexInOtherArray("CHARGE_VISCOSITY", menuViscosity, viscosities,
				ViscosityMode.Low);
		}

		/// <summary>
		/// Searches options linearly for the exact parameter value and returns the entry of
		/// equivalent at the same index. It returns defaultValue when parameters is null, the key
		/// is missing or nothing matches; equivalent must be at least as long as options.
		/// </summary>
		T ParseKeyInArrayAndReturnIndexInOtherArray<T>(string menuKey, string[] options, IList<T> equivalent,
			T defaultValue)
		{
			if (parameters != null)
			{
				string value = string.Empty;
				if (parameters.TryGetValue(menuKey, out value))
				{
					for (int optionIndex = 0; optionIndex < options.Length; ++optionIndex)
					{
						if (value == options[optionIndex])
							return equivalent[optionIndex];
					}
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// Same search, but returns the matched menu string itself; for example, WIND_INTENSITY =
		/// "GALE" gives defaultValue.
		/// </summary>
		string ParseKey(string menuKey, string[] options, string defaultValue)
		{
			if (parameters != null)
			{
				string value = string.Empty;
				if (parameters.TryGetValue(menuKey, out value))
				{
					for (int optionIndex = 0; optionIndex < options.Length; ++optionIndex)
					{
						if (value == options[optionIndex])
							return options[optionIndex];
					}
				}
			}
			return defaultValue;
		}

		void GetLoadPercentage()
		{
			loadPercentage = ParseLoadPercentage();
			creationSettings.ForEach((v) => v.loadPercentage = loadPercentage);
		}

		/// <summary>
		/// Parsed with invariant culture and NumberStyles.Float, so "12.5" gives 12.5 while "12,5"
		/// fails and gives 0. No range is enforced, so negative values or values above 100 pass
		/// through.
		/// </summary>
		float ParseLoadPercentage()
		{
			if (parameters != null)
			{
				string value = string.Empty;
				if (parameters.TryGetValue("WEIGHT_CHARGE", out value))
				{
					float result;
					if (float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
					{
						return result;
					}
				}
			}
			return 0f;
		}

		void GetAids()
		{
			// Driving aids default to on when missing or unrecognised.
			var esp = ParseBool("ESP");
			var asr = ParseBool("ASR");
			var abs = ParseBool("ABS");
			foreach (var data in creationSettings)
			{
				data.esp = esp;
				data.asr = asr;
				data.abs = abs;
			}
		}

		void GetEmbeddedSystems()
		{
			// Embedded systems default to off, unlike the aids.
			var speedLimiter = ParseBool("SPEED_LIMITER", false);
			var cruiseControl = ParseBool("CRUISE_SPEED", false);
			var blindSpotSensor = ParseBool("BLIND_SPOT_SENSOR", false);
			var parkingSensor = ParseBool("PARKING_SENSOR", false);
			var chains = ParseBool("CHAINS", false);
			var inclinometer = ParseBool("INCLINOMETER", false);

			foreach (var data in creationSettings)
			{
				data.speedLimiter = speedLimiter;
				data.cruiseControl = cruiseControl;
				data.blindSpotSensor = blindSpotSensor;
				data.parkingSensor = parkingSensor;
				data.chains = chains;
				data.inclinometer = inclinometer;
			}
		}

		/// <summary>
		/// Only an exact ACTIVATE or DEACTIVATE changes the result; any other text, a missing key
		/// or a null dictionary returns defaultValue.
		/// </summary>
		bool ParseBool(string menuKey, bool defaultValue = true)
		{
			if (parameters != null)
			{
				string value = string.Empty;
				if (parameters.TryGetValue(menuKey, out value))
				{
					if (value == ACTIVATE)
						return true;
					if (value == DEACTIVATE)
						return false;
				}
			}
			return defaultValue;
		}

        void GetWindSettings()
        {
            // The defaults are NONE for intensity, NORTH for direction and SELF for space.
            WindIntesity = ParseKey("WIND_INTENSITY", menuWindIntensity, menuWindIntensity[0]);
            WindDirection = ParseKey("WIND_DIRECTION", menuWindDirection, menuWindDirection[0]);
            WindSpace = ParseKey("TODO", menuWindSpace, menuWindSpace[1]);

        }

        void NotifyReady()
		{
			OnServiceReady?.Invoke(this);
		}

		/// <summary>
		/// Only clears the ready flag; the parsed settings stay until FinalizeInScene.
		/// </summary>
		public void OnExerciseEndInScene()
		{
			IsServiceReady = false;
		}

		/// <summary>
		/// Reverse mappings from dynamics enums to menu strings, using the same parallel arrays,
		/// with a fallback string per axis.
		/// </summary>
		public string ParseLongitudinalLoadFromDynamicsToMenu(LoadPosition currentValue) {
			return ParseKeyInArrayAndReturnLoadPositionValueInString(currentValue, menuLongitudinalLoad, loadPositions, "MIDDLE");
		}

		public string ParseLateralLoadFromDynamicsToMenu(LoadPosition currentValue) {
			return ParseKeyInArrayAndReturnLoadPositionValueInString(currentValue, menuLateralLoad, loadPositions, "MIDDLE");
		}

		public string ParseVerticalLoadFromDynamicsToMenu(LoadPosition currentValue) {
			return ParseKeyInArrayAndReturnLoadPositionValueInString(currentValue, menuVerticalLoad, loadPositions, "UNIFORM");
		}

		public string ParseViscosityLevelFromDynamicsToMenu(ViscosityMode currentValue) {
			return ParseKeyInArrayAndReturnLoadPositionValueInString(currentValue, menuViscosity, viscosities, "LOW");
		}
	}
}
