/*
 * Builds a product's settings from one or more XML parameter files and exposes each setting as a
 * typed property. Load reads the product file. When Configuration_ProductRoot names a different
 * product, Load combines it with that root product's file, and it then combines the result with a
 * per-country file when one exists. The resulting dictionary goes to the constructor, and every
 * property reads that one dictionary, parsing text into int, float, bool or Type as needed.
 * Required keys throw when absent, while optional ones fall back to a fixed default. Save writes
 * the dictionary's Param values back out under the same root tag that Load passes to the loader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using TellaDor.Services;
using TellaDor.Environments.Entities;
using TellaDor.Environments.TimeOfDayClock;
using System.Globalization;
using Zenject;



namespace TellaDor.Configuration
{
    /// <summary>
    /// Most getters recompute from the dictionary on every call, so a change made through
    /// ProductParameters shows up immediately. The four initialization-order lists are the
    /// exception: they are cached after their first successful fill and are not rebuilt afterwards.
    /// </summary>
    public class ProductModelFromFile : IProductModel
    {
        /// <summary>
        /// Passed as the root tag to every LoadParamFile call in Load and used as the XML root
        /// element name in Save.
        /// </summary>
        private const string ROOT_XML_TAG = "product";

        /// <summary>
        /// The merged key-to-Param map that every property reads. Keys are names such as
        /// "Product_Id". Scalar settings read a Param's value, and list settings read its values
        /// array.
        /// </summary>
        private Dictionary<string, Param> _overrideValuesOfKeys;

        /// <summary>
        /// Lazily filled caches for the initialization-order properties. Each stays null until its
        /// matching key is found.
        /// </summary>
        private List<Type> _trainingManagerInitializationOrder;

        private List<Type> _replaySceneInitializationOrder;

        private List<Type> _networkSceneInitializationOrder;

        private List<Type> _sceneInitializationOrder;

        public Dictionary<string, Param> ProductParameters
        {
            get
            {
                // Returns the dictionary held by the model itself, so edits to it change what
                // every getter returns and what Save writes.
                return _overrideValuesOfKeys;
            }
        }

        /// <summary>
        /// Stores the given dictionary as is, with no key validation. A missing required key only
        /// surfaces when its property is read.
        /// </summary>
        public ProductModelFromFile(Dictionary<string, Param> _overrideValuesOfKeys)
        {
            this._overrideValuesOfKeys = _overrideValuesOfKeys;
        }

        public int ProductId
        {
            get
            {
                // The indexer throws KeyNotFoundException when the key is missing. Int32.Parse
                // throws FormatException for non-numeric text and OverflowException for values
                // outside the int range.
                string value = _overrideValuesOfKeys["Product_Id"].value;
                return Int32.Parse(value);
            }
        }

        public string ProductKey
        {
            get
            {
                string value = _overrideValuesOfKeys["Product_Key"].value;
                return value;
            }
        }

        public string ProductRoot
        {
            get
            {
                // Load consults this same key to pick a root product file. Load tolerates its
                // absence, but this getter throws when it is missing.
                string value = _overrideValuesOfKeys["Configuration_ProductRoot"].value;
                return value;
            }
        }

        public string ProductSimulatorFsmPrefabName
        {
            get { return _overrideValuesOfKeys["Product_SimulatorFsmPrefabName"].value; }
        }

        public string ProductLoginFsmPrefabName
        {
            get { return _overrideValuesOfKeys["Product_LoginFsmPrefabName"].value; }
        }

        public string ProductLogoFileName
        {
            get { return _overrideValuesOfKeys["Product_LogoFileName"].value; }
        }

        public string ProductSpriteFileName
        {
            get { return _overrideValuesOfKeys["Product_SpriteFileName"].value; }
        }

        public string ProductIconFileName
        {
            get { return _overrideValuesOfKeys["Product_IconFileName"].value; }
        }

        public string ProductMenuFilePath
        {
            get { return _overrideValuesOfKeys["Product_MenuFilePath"].value; }
        }

        public string ProductInstructorVehicle
        {
            get { return _overrideValuesOfKeys["Product_InstructorVehicle"].value; }
        }

        public string ProductInstVehicleTransmission
        {
            get { return _overrideValuesOfKeys["Product_InstVehicle_Transmission"].value; }
        }

        public string ProductInstVehicleBillboard
        {
            get { return _overrideValuesOfKeys["Product_InstVehicle_Billboard"].value; }
        }

        public string InfractionsFileName
        {
            get { return _overrideValuesOfKeys["Product_InfractionsFileName"].value; }
        }

        public string UpdaterPath
        {
            get { return _overrideValuesOfKeys["Product_UpdaterPath"].value; }
        }

        public string ConnectionManagerPath
        {
            get { return _overrideValuesOfKeys["Product_ConnectionManagerPath"].value; }
        }

        public string ConnectionManagerName
        {
            get { return _overrideValuesOfKeys["Product_ConnectionManagerName"].value; }
        }

        public string LocutionPrefix
        {
            get { return _overrideValuesOfKeys["Product_LocutionPrefix"].value; }
        }

        public float LocutionRate
        {
            get { 
                Param value;
                // Optional setting: an absent key gives 1. The invariant culture makes "0.8" parse
                // as 0.8 even where the system uses a comma as the decimal separator.
                bool found = _overrideValuesOfKeys.TryGetValue("Product_LocutionRate", out value);
                if(found)
                    return Single.Parse(value.value, CultureInfo.InvariantCulture);
                else
                    return 1f;
            }
        }
        public string AtlasPrefix
        {
            get { return _overrideValuesOfKeys["Product_AtlasPrefix"].value; }
        }

        public string AtlasAulaPrefix
        {
            get { return _overrideValuesOfKeys["Product_AtlasAulaPrefix"].value; }
        }

        public bool TakeStudentPicture
        {
            get
            {
                // Boolean.Parse accepts "true" or "false" in any letter case, with surrounding
                // whitespace allowed. It throws FormatException for anything else, such as "1" or
                // "yes". This holds for every Boolean.Parse property in this class.
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_TakeStudentPicture"].value);
                return value;
            }
        }

        public bool ExitIfNoSessionScheduled
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_ExitIfNoSessionScheduled"].value);
                return value;
            }
        }

        public bool ReturnToMainMenuWhenEnd
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_ReturnToMainMenuWhenEnd"].value);
                return value;
            }
        }

        public bool NotifyNoMoreDemosAllowed
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_NotifyNoMoreDemosAllowed"].value);
                return value;
            }
        }

        public bool ShowInfractionDescriptions
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_ShowInfractionDescriptions"].value);
                return value;
            }
        }

        public bool RejectUnsubscribedStudents
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_RejectUnsubscribedStudents"].value);
                return value;
            }
        }

        public bool EnableWebcam
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_EnableWebcam"].value);
                return value;
            }
        }


        /// <summary>
        /// Not backed by the dictionary: it stays null until a caller assigns it, and Save does not
        /// write it. The same applies to InstructorProfileType.
        /// </summary>
        public IStudent StudentProfileType
        {
            get;
            set;
        }

        public IInstructor InstructorProfileType
        {
            get;
            set;
        }


        public bool ShowTransmissionType
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_ShowTransmissionType"].value);
                return value;
            }
        }

        public bool ShowLoad
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_ShowLoad"].value);
                return value;
            }
        }

        public bool ShowLoadType
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_ShowLoadType"].value);
                return value;
            }
        }

        public string [] WelcomeMessages
        {
            get
            {
                // List settings read the Param's values array instead of value, and throw
                // KeyNotFoundException when the key is absent.
                return _overrideValuesOfKeys["Product_WelcomeMessages"].values;
            }
        }

        public string[] GoodbyeMessages
        {
            get
            {
                return _overrideValuesOfKeys["Product_GoodbyeMessages"].values;
            }
        }

        public string[] ConfigurationParams
        {
            get
            {
                return _overrideValuesOfKeys["Product_ConfigurationParams"].values;
            }
        }

        public string[] AvailableLanguages
        {
            get
            {
                return _overrideValuesOfKeys["Configuration_AvailableLanguages"].values;
            }
        }

        public string[] AvailableCountries
        {
            get
            {
                return _overrideValuesOfKeys["Configuration_AvailableCountries"].values;
            }
        }

        public string [] AvailableExercises
        {
            get
            {
                return _overrideValuesOfKeys["Product_AvailableExercises"].values;
            }
        }

        public String Audiobank
        {
            get
            {
                Param value;
                // Unlike most string settings here, a missing key gives null instead of throwing,
                // so callers must handle null.
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Audiobank", out value);
                if(found)
                    return value.value;

                return null;
            }
        }

        public int CPFDigits
        {

            get
            {
                // Int32.Parse here uses the current culture, whereas the float settings below
                // parse with the invariant culture.
                return Int32.Parse(_overrideValuesOfKeys["Product_CPFDigits"].value);
            }
        }

        public string FreeExercisePrefabName
        {
            get { return _overrideValuesOfKeys["Product_FreeExercisePrefabName"].value; }

        }

        public bool RunExerciseForDemo
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_RunExerciseForDemo"].value);
                return value;
            }
        }

        public string DemoExercisePrefabName
        {
            get { return _overrideValuesOfKeys["Product_DemoExercisePrefabName"].value; }

        }

        public int DemoBlockID
        {
            get
            {
                int value = Int32.Parse(_overrideValuesOfKeys["Product_DemoBlockID"].value);
                return value;
            }
        }

        public int DemoExerciseID
        {
            get
            {
                int value = Int32.Parse(_overrideValuesOfKeys["Product_DemoExerciseID"].value);
                return value;
            }
        }

        public int CalibrationBlock
        {
            get
            {
                int value = Int32.Parse(_overrideValuesOfKeys["Product_CalibrationBlock"].value);
                return value;
            }
        }

        public int ShortCalibrationBlock
        {
            get
            {
                int value = Int32.Parse(_overrideValuesOfKeys["Product_ShortCalibrationBlock"].value);
                return value;
            }
        }

        public bool IsPI
        {
            get
            {
                // A missing Configuration_NetMode leaves the empty string, so the result is false.
                // string.Equals is ordinal and case-sensitive, so only exactly "CLIENT" gives true
                // and "client" does not.
                var netMode = string.Empty;
                Param ap;
                if(_overrideValuesOfKeys.TryGetValue("Configuration_NetMode", out ap))
                {
                    netMode = ap.value;
                }
                return netMode.Equals("CLIENT");
            }
        }

        /// <summary>
        /// Example: Load("A", "B") reads product_config_A.xml. If that file sets
        /// Configuration_ProductRoot to "R", product_config_R.xml is read and combined with A's
        /// values. Then byproductsByCountry/product_config_A_B.xml is combined in if that file
        /// exists.
        /// </summary>
        public static ProductModelFromFile Load(String product, String country)
        {
            //Path to parametrized configuration file of product
            string productConfigFilePath = Application.dataPath + "/configuration/products/product_config_" + product + ".xml";
            // Only this country file is checked with File.Exists. The product file and any root
            // file are read unconditionally.
            string productCountryConfigFilePath = Application.dataPath + "/configuration/products/byproductsByCountry/product_config_" + product + "_" + country + ".xml";

            //Load Param to Dictionary
            Dictionary<string, Param> productParams = null;
            // These stay null when the root or country step is skipped, which drives the fallback
            // chain in the final constructor call.
            Dictionary<string, Param> overrideParams = null;



            Dictionary<String, Param> mixValues = ParamUtils.LoadParamFile(productConfigFilePath, ROOT_XML_TAG);

            string productRoot = string.Empty;
            // A ProductRoot that is absent, empty or equal to the product's own name skips the
            // root step, so a product is never combined with its own file.
            if (mixValues.ContainsKey("Configuration_ProductRoot"))
                productRoot = mixValues["Configuration_ProductRoot"].value;

            if (!productRoot.Equals(string.Empty) && !productRoot.Equals(product))
            {
                var p = Application.dataPath + "/configuration/products/product_config_" + productRoot + ".xml";
                var headMixValues = ParamUtils.LoadParamFile(p, ROOT_XML_TAG);

                // The root file's map is the MergeLeft receiver, and the product's own map is the
                // argument.
                productParams = headMixValues.MergeLeft(mixValues);
            }


            if (File.Exists(productCountryConfigFilePath))
            {
                var overrideValues = ParamUtils.LoadParamFile(productCountryConfigFilePath, ROOT_XML_TAG);

                // Combines the country file with whichever earlier stage ran: the root-combined
                // map if there was one, otherwise the plain product map.
                overrideParams = (productParams ?? mixValues).MergeLeft(overrideValues);
            }

             // Picks the latest stage that ran: the country result, else the root result, else the
             // plain product map.
             return new ProductModelFromFile(overrideParams ?? productParams ?? mixValues);
        }

        public static void Save(ProductModelFromFile product, string path)
        {
            // FileMode.Create truncates an existing file at path or creates a new one.
            var stream = new FileStream(path, FileMode.Create);
            var serializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute() { ElementName = ROOT_XML_TAG });
            // Only the Param values are serialized, as a Param array. The dictionary keys and the
            // two profile-type properties are not written separately.
            serializer.Serialize(stream, product.ProductParameters.Select(obj => obj.Value).ToArray());
            stream.Flush();
            stream.Close();
        }

        public bool ProductDisconnectionByTime
        {
            get 
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_DisconnectionByTime"].value);
                return value;
            }
        }

        public bool ProductDisconnectionByCancel
        {
            get 
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_DisconnectionByCancel"].value);
                return value;
            }
        }

        public bool ProductRestartAfterSession
        {
            get
            {
                bool value = Boolean.Parse(_overrideValuesOfKeys["Product_RestartAfterSession"].value);
                return value;
            }
        }

        public float ProductTimeout
        {
            get
            {
                // Float timing settings are required keys and are parsed with the invariant
                // culture, so "2.5" means two and a half on every system locale.
                float value = float.Parse(_overrideValuesOfKeys["Product_Timeout"].value, CultureInfo.InvariantCulture);
                return value;
            }
        }

        public float ProductLogoutTime
        {
            get
            {
                float value = float.Parse(_overrideValuesOfKeys["Product_LogoutTime"].value, CultureInfo.InvariantCulture);
                return value;
            }
        }

        public float ProductResultsTime
        {
            get
            {
                float value = float.Parse(_overrideValuesOfKeys["Product_ResultsTime"].value, CultureInfo.InvariantCulture);
                return value;
            }
        }

        public string ProductSocratesURL
        {
            get
            {
                string value = _overrideValuesOfKeys["Product_SocratesURL"].value;
                return value;
            }
        }

        public bool ProductInfractionsNotification
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_InfractionsNotification", out value);
                // The Has_ style flags and this notification flag are optional and default to
                // false when their key is absent.
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return false;
            }
        }

        public bool ProductHasObserverPanel
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Has_ObserverPanel", out value);
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return false;
            }
        }

        public bool ProductEnableEntitiesCrossing
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_EnableEntitiesCrossing", out value);
                // Defaults to true when absent, as does ProductEnvironmentModifiers, unlike the
                // false-defaulting optional flags.
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return true;
            }
        }

        public bool ProductEnvironmentModifiers
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_EnvironmentModifiers", out value);
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return true;
            }
        }

        public string ProductGUIManagerConfig
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_GUIManagerConfig", out value);
                // Optional string setting that falls back to the literal name "GUIManagerConfig".
                if(found)
                    return value.value;
                else
                    return "GUIManagerConfig";
            }
        }

        public bool ProductHasLateralAdherence
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Has_LateralAdherence", out value);
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return false;
            }
        }

        public bool ProductHasWindPanel
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Has_WindPanel", out value);
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return false;
            }
        }

        public bool ProductHasPhotoCapture
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Has_PhotoCapture", out value);
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return false;
            }
        }

        public bool ProductHasBreathalyzerLevel
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Has_BreathalyzerLevel", out value);
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return false;
            }
        }

        public bool ProductHasTirednessLevel
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Has_TirednessLevel", out value);
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return false;
            }
        }
       
        public List<Type> TrainingManagerInitializationOrder
        {
            get
            {
                // Caches only a non-null result. When the key is absent, FillTypes returns null
                // and the field stays null, so every later read repeats the lookup and again
                // returns null.
                if(_trainingManagerInitializationOrder == null)
                    _trainingManagerInitializationOrder = FillTypes("Product_TrainingManagerInitializationList");

                return _trainingManagerInitializationOrder;
            }
        }

        public List<Type> ReplaySceneInitializationOrder
        {
            get
            {
                if(_replaySceneInitializationOrder == null)
                    _replaySceneInitializationOrder = FillTypes("Product_ReplayInitializationList");

                return _replaySceneInitializationOrder;
            }
        }

        public List<Type> NetworkSceneInitializationOrder
        {
            get
            {
                if(_networkSceneInitializationOrder == null)
                    _networkSceneInitializationOrder = FillTypes("Product_NetworkInitializationList");

                return _networkSceneInitializationOrder;
            }
        }

        public List<Type> SceneInitializationOrder
        {
            get
            {
                if(_sceneInitializationOrder == null)
                    _sceneInitializationOrder = FillTypes("Product_SceneInitializationList");

                return _sceneInitializationOrder;
            }
        }

        public Type BabelController
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_BabelController", out value);
                // The default type is used only when the key is absent. A present value goes
                // through Type.GetType, which returns null for a name it cannot resolve instead of
                // falling back to the default.
                if(found)
                    return Type.GetType(value.value);
                else
                    return typeof(ObrirexTruckBabelControllerForRewired);
            }
        }

        public string InputPlayerName
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Input_PlayerName", out value);
                if(found)
                    return value.value;
                else
                    return "Default";
            }
        }

        public Type PlatformController
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Platform_Controller", out value);
                // Same pattern as BabelController: a configured name is resolved with
                // Type.GetType, and PlatformService is used only when the key is missing.
                if(found)
                    return Type.GetType(value.value);
                else
                    return typeof(PlatformService);
            }
        }

        public bool HasDeformableSurface
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Has_DeformableSurface", out value);
                if(found)
                    return Boolean.Parse(value.value);
                else
                    return false;
            }
        }

        public string ProductStatisticsFilter
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Statistics_Filter", out value);
                // Absent filter key yields the empty string rather than null.
                if(found)
                    return value.value;
                else
                    return string.Empty;
            }
        }

        public string ScreenConfigurations
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Screens_Configuration", out value);
                // Example: with no Product_Screens_Configuration key and Configuration_NetMode
                // "CLIENT", this returns "PIScreenConfiguration". With any other or missing net
                // mode it returns "Default".
                if(found)
                    return value.value;
                else
                    return IsPI? "PIScreenConfiguration" : "Default";
            }
        }

        public string ScreenConfigurationsVR
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Screens_Configuration_VR", out value);
                // Falls back to ScreenConfigurations, so when neither the VR key nor the plain key
                // exists, the IsPI-based default applies.
                if(found)
                    return value.value;
                else
                    return ScreenConfigurations;
            }
        }

        public string HudPositionConfiguration
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Hud_Position_Configuration", out value);
                // Example: no Product_Hud_Position_Configuration key with net mode "CLIENT" gives
                // "FourScreenHudPIConfiguration". Otherwise it gives
                // "FourScreenHudSimulatorConfiguration".
                if(found)
                    return value.value;
                else
                    return IsPI? "FourScreenHudPIConfiguration" : "FourScreenHudSimulatorConfiguration";
            }
        }

        public string ProductDashboardScreen
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Dashboard_screen", out value);
                // The default screen is returned as the text "3", not a number; callers parse it
                // themselves if needed.
                if(found)
                    return value.value;
                else
                    return "3";
            }
        }

        public string HudPositionConfigurationVR
        {
            get
            {
                Param value;
                bool found = _overrideValuesOfKeys.TryGetValue("Product_Hud_Position_Configuration_VR", out value);
                // Falls back to HudPositionConfiguration, which in turn falls back to the
                // IsPI-based default.
                if(found)
                    return value.value;
                else
                    return HudPositionConfiguration;
            }
        }

        /// <summary>
        /// Converts a values-array Param into Type objects in the same order. It returns null, not
        /// an empty list, when the key is absent. A name that Type.GetType cannot resolve becomes a
        /// null entry, so positions still match the configured list; for example, two names give a
        /// two-element list.
        /// </summary>
        private List<Type> FillTypes(string key)
        {
            Param param;
            if (!_overrideValuesOfKeys.TryGetValue(key, out param))
                return null;

            List<Type> list = new List<Type>(param.values.Length);

            for (int t = 0; t < param.values.Length; t++)
            {
                list.Add( Type.GetType(param.values[t]) );
            }

            return list;
        }
        
    }
}
