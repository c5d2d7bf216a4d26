/*
 * Resolves named configuration values from layered sources and loads the product-specific
 * databases at startup. Initialize, called by Zenject, fills the layers in order: defaults from
 * Application.xml, SimFleet values, injected override params, then command-line pairs. It then
 * reads the product from those layers and loads the product model, instructor or results data,
 * parameter databases, exercise templates and hardware configuration. GetStrValue checks
 * overrides, SimFleet values, product parameters and defaults in that order, then lets a
 * PlayerPrefs value win when it lies in the key's domain. The setters write only to PlayerPrefs.
 */
using System;
using TellaDor.Exceptions;
using TellaDor.Log;
using TellaDor.Services;
using SMK.Common;
using SMK.SimFleet;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Zenject;

namespace TellaDor.Configuration
{
	public class DefaultConfiguration : IGlobalService, IService, IConfiguration
	{
		public const string ROOT_XML_TAG = "Configuration";
		public const string SERVICE_NAME = "Configuration";
		public const string SIM_CONFIG_PATH = "MainConfigPath";
		public const string SIM_PRODUCT_PATH = "ProductConfigPath";

		/// <summary>
		/// Maps each exercise name to its template. LoadProductExercise fills it, and the Product*
		/// lists below are derived from it.
		/// </summary>
		private Dictionary<string, ExerciseTemplate> _exerciseTemplates;

		public Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB
		{ 
			get
			{ 
				return this._exerciseTemplates; 
			} 
		}

		public string ServiceName { get { return SERVICE_NAME;} }

		#region Available product vehicles, weathers and exercises
		/// <summary>
		/// Lazy caches for the Product* properties. Null means not yet computed; once built, they
		/// are never refreshed.
		/// </summary>
		private List<string> _productVehicles = null;
		private List<string> _productScenes = null;
		private List<string> _productExercises = null;
		private List<string> _productWeathers = null;

		#endregion

		public FoscamConfigDB FoscamConfigurationDB { get { return this._foscamDB; } }
		public ParamDB OriginalSimParametersDB { get; private set; }

		public bool IsServiceReady { get { return this.m_IsServiceReady; } }

	
	
		/// <summary>
		/// These are three of the four lookup layers. Precedence runs override first, then
		/// webservices, then product parameters, then defaults.
		/// </summary>
		protected Dictionary<string, Param> _defaultValuesOfKeys;
		protected Dictionary<string, Param> _webservicesValuesOfKeys;
		protected Dictionary<string, Param> _overrideValuesOfKeys;

	
		protected ConfigurationParamDB _configParamDB;
		protected ResultDB _resultDB;
		protected FoscamConfigDB _foscamDB;
		protected IConfigInstructor _configInstructor;

		IExtendedLogger logger = LogManager.Instance.GetLogger();
		private readonly string logTag = StringUtils.RemoveNamespaceFromClassName(typeof(IConfiguration).ToString());
		IExtendedLogger loggerExceptions = LogManager.Instance.GetLogger();

		#region Construct and init

		/// <summary>
		/// Optional list bound by Zenject under this id. When nothing is bound it stays null and no
		/// injected overrides are applied.
		/// </summary>
		[InjectOptional(Id = "overrideParams")]
		List<Param> m_overrideParams = null;

		bool m_IsServiceReady = false;

		/// <summary>
		/// Loads the lowest-precedence layer. Application.Local.xml replaces Application.xml only
		/// in the editor and only when it exists. The Temp folder is created relative to the
		/// working directory, not the data path.
		/// </summary>
		public void InitializeDefaultValues()
		{
			//Load from DEFAULT
			if (!Directory.Exists("Temp"))
				Directory.CreateDirectory("Temp");

			string configFile = Application.dataPath + "/configuration/Application.xml";
			string configLocalFile = Application.dataPath + "/configuration/Application.Local.xml";

			if (File.Exists(configLocalFile) && Application.isEditor)
			{
				configFile = configLocalFile;
			}
			
			LoadConfigFile(configFile, out _defaultValuesOfKeys);
			logger.Log(logTag, string.Format("Loaded default values from {0}", configFile));
		}

		public event ServiceReady OnServiceReady;
		public event ServiceInitializationFailed OnServiceFailed;

		/// <summary>
		/// Raises OnServiceReady without loading anything; all loading happens in Initialize.
		/// </summary>
		public void GlobalInitialization()
		{
			if (OnServiceReady != null)
				OnServiceReady(this);
		}

		/// <summary>
		/// Order matters here. The layer dictionaries must exist before GetStrValue reads the
		/// product and country, and ProductModel must be set before LoadProductExercise reads
		/// ProductExercises from it.
		/// </summary>
		[Zenject.Inject]
		public void Initialize()
		{
			_overrideValuesOfKeys = new Dictionary<string, Param>();
			_exerciseTemplates = new Dictionary<string, ExerciseTemplate>();

			InitializeDefaultValues();

			// A missing or unreadable SimFleet file is not fatal. The layer becomes empty, so
			// lookups fall through to product parameters and defaults.
			try
			{
				//Open FleetConfig	
				LoadConfigFile(Application.dataPath + "/configuration/products/SimFleetConfig.xml", out _webservicesValuesOfKeys);
				logger.Log(logTag, "Loaded SimFleet values from SimFleetConfig.xml file");
			}
			catch(Exception e)
			{
				logger.LogException(e);
				logger.LogWarning(logTag, "SimFleetConfig.xml doesn't exists");
				_webservicesValuesOfKeys = new Dictionary<string, Param>(1);
			}



			logger.Log(logTag, "Overriding parameters from gameobject");
			//Load from GAMEOBJECT

			if (m_overrideParams != null)
			{
				// A later entry with the same key replaces an earlier one, and command-line values
				// parsed next replace both.
				foreach(Param p in m_overrideParams)
				{
					logger.Log(logTag, "Set new value [" + p.key + "] = [" + p.value + "] - [" + p.values + "]" );
					_overrideValuesOfKeys[p.key] = p;
				}
			}

			logger.Log(logTag, "Overriding parameters from command line");
			//Load from PARAM
			ParseCommandLineArgs();

			//PARAM: Product Model
			string product = GetStrValue ("Configuration_ProductModel");
			// ProductModel is still null at this point, so these two reads skip the product layer
			// and come from overrides, SimFleet values, defaults or PlayerPrefs.
			string country = GetStrValue ("Configuration_Country");
			IProductModel productModel = ProductModelFromFile.Load(product, country);

			//Once we know the product check if we are instructor
			ProductModel = productModel;

            // Instructor products build the instructor vehicle setup and read FoscamConfig.xml
            // from one level above the data folder. Other products load results parameters
            // instead. So ResultsParametersDB stays null for instructor products, and
            // ConfigurationInstructor and FoscamConfigurationDB stay null for the rest.
            if (productModel.IsPI)
            {
                _configInstructor = new ConfigInstructor(productModel.ProductInstructorVehicle, productModel.ProductInstVehicleTransmission, productModel.ProductInstVehicleBillboard);
                _foscamDB = FoscamConfigDB.LoadConfigFile(Application.dataPath + "/../FoscamConfig.xml");
            }
            else
            {
                _resultDB = ResultDB.LoadConfigFile (Application.dataPath + "/configuration/data/ResultsParameters.xml");
				_resultDB.SaveOriginalValues();
            }

			LoadParamDB ();
			LoadProductExercise (); 
			LoadHardwareConfiguration(product, country);

			// This is set only after every load above completes, so an exception earlier leaves
			// IsServiceReady false.
			m_IsServiceReady = true;
			logger.Log(logTag, "Configuration ready");
		}

		void LoadProductExercise()
		{
			// Each exercise name maps to ExercisesTemplates/<name>.xml. Dictionary.Add throws if
			// ProductExercises holds the same name twice.
			foreach (string exercise in ProductExercises) {
				ExerciseTemplateDB templateDB = ExerciseTemplateDB.LoadExerciseTemplateFile (Application.dataPath + "/configuration/data/ExercisesTemplates/" + exercise + ".xml", isTmExercise: false);
				_exerciseTemplates.Add (exercise, templateDB.GetTemplate(exercise));
			}
		}

		void LoadParamDB ()
		{
			OriginalSimParametersDB = ParamDB.LoadConfigFile (Application.dataPath + "/configuration/data/ExerciseParameters.xml");
			_configParamDB = ConfigurationParamDB.LoadConfigFile (Application.dataPath + "/configuration/data/ConfigurationParameters.xml");
		}

		void LoadHardwareConfiguration(string product, string country)
		{
			HardwareConfiguration = Configuration.HardwareConfiguration.Load (product, country);
		}

		/// <summary>
		/// Reads -key value pairs. For args [app.exe, -Configuration_Country, ES, -Flag,
		/// -Configuration_Language, en], it sets Configuration_Country=ES and
		/// Configuration_Language=en. -Flag is dropped because another flag follows it, and app.exe
		/// is ignored because no flag precedes it.
		/// </summary>
		void ParseCommandLineArgs()
		{
			string[] commandLineArgs = Environment.GetCommandLineArgs();
			logger.Log(ServiceName, string.Format("Parsing {0} args", commandLineArgs.Length));
			
			string lastParam = null;

			for (int i = 0; i < commandLineArgs.Length; i++)
			{
				string arg = commandLineArgs[i].Trim();
				// Any argument starting with a dash, including a negative number, is taken as a
				// key rather than a value.
				if (arg.StartsWith("-"))
				{
					logger.Log("Arg stored" + arg);
					//-something => lastParam is 'something' and next value is the corresponding value for that param
					lastParam = arg.Substring(1); //sets lastParam=something
				}
				else
				{
					if (lastParam != null) //if we have anything pending
					{
						logger.Log(ServiceName, string.Format("Set value {0} to {1}", lastParam, arg));
						_overrideValuesOfKeys[lastParam] = new Param(lastParam, arg);
					}
					// Clearing the pending key means a key takes only the first value after it; a
					// second bare value is ignored.
					lastParam = null; //set it to null because there is no more pending things
				}
			}
		}
		#endregion

		#region Configuration Keys

		protected float _ClosePopupDefaultTimeout;
		/// <summary>
		/// Parsed from the resolved string on each access, so a PlayerPrefs change takes effect on
		/// the next read.
		/// </summary>
		public virtual float ClosePopupDefaultTimeout { get { return GetFloatValue("Configuration_ClosePopupDefaultTimeout"); } }

		protected IProductModel _ProductModel;
		public virtual IProductModel ProductModel { 
			get {
				return _ProductModel;
			} 
			private set {
				_ProductModel = value;
			}
		}

		protected IHardwareConfiguration _HardwareConfiguration;
		public IHardwareConfiguration HardwareConfiguration { 
			get {
				return _HardwareConfiguration;
			} 
			private set {
				_HardwareConfiguration = value;
			}
		}

		public string Language { get { return GetStrValue ("Configuration_Language"); } }

		public string Country { get { return GetStrValue ("Configuration_Country"); } }

		protected NETWORK_MODE _NetworkMode;
		public NETWORK_MODE NetworkMode
		{
			// Cached after the first parse, with NONE doubling as the not-yet-read marker. A
			// configured value of NONE is therefore parsed again on each access, and Enum.Parse
			// throws if the text is not a member name.
			get {
				if (_NetworkMode == NETWORK_MODE.NONE)
					_NetworkMode = (NETWORK_MODE)Enum.Parse (typeof(NETWORK_MODE), GetStrValue ("Configuration_NetMode"));
				return _NetworkMode;
			}
		}

		/// <summary>
		/// Uses the same layer order as GetStrValue. The first layer holding the key wins even if
		/// its values array is null or empty, and SMKException is thrown when no layer has the key.
		/// </summary>
		public string[] GetStrDomain(string key)
		{
			if (_overrideValuesOfKeys.ContainsKey(key))
				return _overrideValuesOfKeys[key].values;

			if(_webservicesValuesOfKeys.ContainsKey(key))
				return _webservicesValuesOfKeys[key].values;

			if (ProductModel != null && ProductModel.ProductParameters.ContainsKey (key)) {
				return ProductModel.ProductParameters [key].values;
			}

			if (_defaultValuesOfKeys.ContainsKey (key))
				return _defaultValuesOfKeys [key].values;

			throw new SMKException(0, 1, "No existe dominio para la clave " + key);
		}

		/// <summary>
		/// The SimFleet and default layers are read without null checks, so Initialize must have
		/// run first. Example: a key exists only in defaults with value "es" and domain
		/// ["es","en"]. If PlayerPrefs holds "en", the result is "en"; if it holds "fr", the result
		/// is "es".
		/// </summary>
		public string GetStrValue(string key)
		{
			string val = string.Empty;

			if (_overrideValuesOfKeys.ContainsKey (key)) {
				val = _overrideValuesOfKeys [key].value;
			} else {
				if (_webservicesValuesOfKeys.ContainsKey(key))
				{
					val = _webservicesValuesOfKeys[key].value;
				}
				else
				{
					if (ProductModel != null && ProductModel.ProductParameters.ContainsKey (key)) {
						val = ProductModel.ProductParameters [key].value;
					} else {
						if (_defaultValuesOfKeys.ContainsKey (key)) {
							val = _defaultValuesOfKeys [key].value;
						} else
							throw new SMKException (0, 1, "No existe valor para la clave " + key);
					}
				}
			}
			
			//PlayerPrefs refresh
			var valueFromPlayerPrefs = PlayerPrefs.GetString(key, val);
			
			//PlayerPrefs domain check!
			var domain = GetStrDomain(key);
			// A nonempty domain also corrects a layer value outside it: with no PlayerPrefs entry
			// and a resolved value not in the domain, domain[0] is returned. An empty or null
			// domain returns the PlayerPrefs string unchecked.
			if (domain != null && domain.Length != 0)
			{
				//Check if PlayerPrefs in domain
				if (!domain.Contains(valueFromPlayerPrefs))
					//Set default domain value
					val = domain[0];
				else
					val = valueFromPlayerPrefs;
			}
			else
				val = valueFromPlayerPrefs;

			return val;
		}

		/// <summary>
		/// Needs ProductModel, which is set during Initialize.
		/// </summary>
		public int GetSoftwareType()
		{
			return ProductModel.ProductId;

		}
		#region From Databases

		public ConfigurationParamDB ConfigurationParametersDB
		{
			get { return this._configParamDB; }
		}

		public ResultDB ResultsParametersDB
		{
			get { return this._resultDB; }
		}

		public IConfigInstructor ConfigurationInstructor
		{
			get { return this._configInstructor; }
		}

		#endregion

		public bool FeedRegistry { get { return GetBoolValue("Debug_Feed_Registry", true); } }

		private bool isOtherSimulatorInstanceRunning;
		public bool IsOtherSimulatorInstanceRunning
		{
			get { return isOtherSimulatorInstanceRunning; }
			set { isOtherSimulatorInstanceRunning = value; }
		}

		private string[] _validProcesses;
		public string[] validProcesses
		{
			get { return _validProcesses; }
			set { _validProcesses = value; }
		}

		#endregion

		/// <summary>
		/// float.Parse uses the current culture, so the decimal separator in configuration strings
		/// must match it. Unparsable text throws FormatException.
		/// </summary>
		public float GetFloatValue(string key)
		{
			string res = GetStrValue (key);
			return float.Parse (res);
		}

		public int GetIntValue(string key)
		{
			string res = GetStrValue (key);
			return int.Parse (res);
		}

		/// <summary>
		/// defaultValue is used only when the resolved text does not parse as a bool. A key absent
		/// from every layer still throws from GetStrValue.
		/// </summary>
		public bool GetBoolValue(string key, bool defaultValue)
		{
			string res = GetStrValue (key);
			bool result;
			if (bool.TryParse(res, out result))
			{
				return result;
			}
			return defaultValue;
		}

		/// <summary>
		/// Writes only to PlayerPrefs, never to the layer dictionaries or XML files. GetStrValue
		/// returns the stored value on the next read if it lies in the key's domain.
		/// </summary>
		public void SetStrValue(string key, string val)
		{
			//io
			PlayerPrefs.SetString (key, val);
		}

		public void SetFloatValue(string key, float val)
		{
			// val.ToString() uses the current culture, the same culture GetFloatValue parses with.
			SetStrValue (key, val.ToString ());
		}

		public void SetIntValue(string key, int val)
		{
			SetStrValue (key, val.ToString ());
		}

		#region AvailableKeyOptions
		/// <summary>
		/// Unlike vehicles and scenes, weathers come only from the first template in dictionary
		/// enumeration order, with duplicates skipped. This needs at least one template that has a
		/// WEATHER_TYPE parameter.
		/// </summary>
		public string[] ProductWeathers
		{
			get
			{
				if (ObjectUtil.IsNull (_productWeathers)) {
					_productWeathers = new List<string> ();
					foreach (string param in _exerciseTemplates.Values.ToList () [0].Parameters.ToList().Find(x => x.key.Equals ("WEATHER_TYPE")).values) {
						if (!_productWeathers.Contains(param))
							_productWeathers.Add (param);
					}
				}

				return _productWeathers.ToArray ();
			}
		}

		/// <summary>
		/// Builds the union of VEHICLE_TYPE values across all templates in first-seen order. For
		/// templates holding [A,B] and [B,C], it yields [A,B,C].
		/// </summary>
		public string[] ProductVehicles
		{
			get
			{
				if (ObjectUtil.IsNull (_productVehicles)) {
					_productVehicles = new List<string> ();
					foreach (ExerciseTemplate exerciseTemplate in _exerciseTemplates.Values) {
						foreach (string param in exerciseTemplate.Parameters.ToList().Find(x => x.key.Equals ("VEHICLE_TYPE")).values) {
							if (!_productVehicles.Contains (param))
								_productVehicles.Add (param);
						}
					}
				}

				string[] res = _productVehicles.ToArray ();
				return res;
			}
		}

		/// <summary>
		/// Same first-seen union as ProductVehicles, built over SCENARIO values.
		/// </summary>
		public string[] ProductScenes
		{
			get
			{
				if (ObjectUtil.IsNull (_productScenes)) {
					_productScenes = new List<string> ();
					foreach (ExerciseTemplate exerciseTemplate in _exerciseTemplates.Values) {
						foreach (string param in exerciseTemplate.Parameters.ToList().Find(x => x.key.Equals ("SCENARIO")).values) {
							if (!_productScenes.Contains(param))
								_productScenes.Add (param);
						}
					}
				}

				string[] res = _productScenes.ToArray ();
				return res;
			}
		}

		public string[] ProductExercises
		{
			get
			{
				// Copies the product model's exercise array into its own list. The ToArray below
				// hands each caller a fresh array, so callers cannot alter the cache.
				if (ObjectUtil.IsNull (_productExercises))
					_productExercises = (_ProductModel.AvailableExercises.Clone() as string[]).ToList();

				return _productExercises.ToArray();
			}
		}
		#endregion
		 
		/// <summary>
		/// The out parameter replaces whatever dictionary the target field held before.
		/// </summary>
		void LoadConfigFile(string configFilePath, out Dictionary<string, Param> to)
		{
			to = ParamUtils.LoadParamFile (configFilePath, ROOT_XML_TAG);
		}

		/// <summary>
		/// Writes only the defaults layer, as a Param array under the same root LoadConfigFile
		/// reads. Any existing file is overwritten.
		/// </summary>
		void SaveConfigFile(string configFilePath)
		{
			FileStream outFile = new FileStream(configFilePath, FileMode.Create);

			XmlSerializer paramSerializer = new XmlSerializer (typeof(Param[]), new XmlRootAttribute () {
				ElementName = ROOT_XML_TAG
			});
			
			paramSerializer.Serialize(outFile, _defaultValuesOfKeys.Select(obj =>
			           {
			               var kv = obj;
			               return kv.Value;
			           }).ToArray());

			outFile.Flush ();
			outFile.Close();
		}
	}
}
