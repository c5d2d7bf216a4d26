/*
 * Holds the exercise being built or edited in the training-manager editor and moves it between
 * memory and the exercise folder on disk. Creating or loading a template hands it to each
 * sub-manager through Init, while locutions, pending resources, configured parameters and queued
 * script deletions stay in this service until SaveExerciseTemplate runs. Saving follows a fixed
 * order: pending resources are copied into the folder, item scripts are written and queued ones
 * deleted, parameters are merged with defaults, the template and locution files are written, and
 * the folder is zipped beside itself. Validation asks the sub-managers in turn and stops at the
 * first error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using TrainingManager;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Ionic.Zip;
using Zenject;
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using TellaDor.HUD;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Shared state is the current template, its folder path and the locution set; most public
    /// members dereference the template, so a template must be created or loaded before they are
    /// used.
    /// </summary>
    public class TrainingManagerEditorGlobalService : ITrainingManagerEditorGlobalService
    {
        [Inject]
        private IConfiguration configuration;

        //Parameters
        public enum TrainingManagerMode
        {
            CREATE,
			EDIT,
			SIMULATION
        }
        /// <summary>
        /// Backing value read by CreateExerciseTemplate when it builds a new template.
        /// </summary>
        private string _title;
        public string Title
        {
            get { return _title; }
            // The setter also writes into the current template, so it needs a template to exist
            // already.
            set
            {
                _title = value;
                _exerciseTemplate.Title = value;
            }
        }

        private string _description;
        public string Description
        {
            // Write-only: the value is kept locally and pushed into the current template, which
            // must already exist.
            set
            {
                _description = value;
                _exerciseTemplate.Description = value;
            }
        }

        private string _id;
        public string Id
        {
            get { return _id; }
            // Setting the id also fixes the folder the exercise will be written to, by counting
            // the exercise folders already present under the streaming-assets root.
            set
            {
                _id = value;
                _exercisePath = SystemExercisePath();
                string product = _configuration.ProductModel.ProductKey;
                string country = _configuration.Country;
                string language = _configuration.Language;

                // The root folder is created in the constructor, so this count does not fail on a
                // first run; with no exercises it is zero.
                int numExercises = Directory.GetDirectories(_exercisePath).Count();
                // Example: product key P, machine M and four existing folders give P_M_2004, since
                // the count is padded to three digits after the literal "_2".
                string idLicence = product + "_" + Environment.MachineName + "_2" + numExercises.ToString().PadLeft(3, '0');
                _exercisePath = Path.Combine(_exercisePath, idLicence);
            }
        }

        private ExerciseTemplate _exerciseTemplate = null;
        public ExerciseTemplate Exercise
        {
            get { return _exerciseTemplate; }
        }

        /// <summary>
        /// Folder that holds the .tm file plus its images, videos, locutions and scripts
        /// subfolders; the zip is written next to it with the same name.
        /// </summary>
        private string _exercisePath = "";
        public string ExercisePath
        {
            get { return _exercisePath; }
        }

        private TrainingManagerMode _mode;
        public TrainingManagerMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        private TellaDor.Configuration.IConfiguration _configuration;
        private IGUIService _guiService;
        private TellaDor.SimulatorModes.ISimulatorModes _simModes;

        // Reference to configurations
        private DataSources _dataSources;
        private ILocalizationService _localization;

        // Current Configuration Database
        private ExerciseTemplateDB _templateDB = null;

        private List<TMResource> _resources;
        /// <summary>
        /// Key/value pairs the user has set; AddExerciseParam edits them and
        /// ConfigParamsExerciseTemplate turns them into the template's parameter array at save
        /// time.
        /// </summary>
        private List<Param> _configuredParameters;

        // Training manager Locutions
        private TMExerciseLocutions _exerciseLocutions;

        // Name the service
        public string ServiceName
        {
            get { return GetType().Name; }
        }

        public bool IsServiceReady { get; private set; }

        //Custom Managers
        public TrainingManagerEditorSpawnPointsManager TMSpawnPointsManager { get; }
        public TrainingManagerEditorAssetsManager TMAssetsManager { get; }
        public TrainingManagerEditorTriggersManager TMTriggersManager { get; }
        public TrainingManagerEditorGoalsManager TMGoalsManager;
        public TrainingManagerEditorInfractionsManager TMInfractionsManager;
        public TrainingManagerEditorUserVehicleScriptsManager TMUserVehicleScriptsManager;
        public TrainingManagerEditorRuntimeScriptsManager TMRuntimeScriptsManager;


        // Callbacks for service states
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public DataSources DataSources { get { return _dataSources; } }
        public ILocalizationService Localization { get { return _localization; } }
        public event Action OnLoadExerciseTemplateSuccess;
        public event Action OnSaveExerciseTemplateSuccess;
        public event Action OnNewExercise;
        public event Action<string,string> OnSaveVideo;

        /// <summary>
        /// Full script paths queued by AddScriptToRemove; they are deleted only during a save,
        /// after SaveItemScripts has run.
        /// </summary>
        private List<string> scriptsToRemove = new List<string>();
        /// <summary>
        /// File name of an intro video dropped from the template; StoreResources deletes it from
        /// the videos folder on the next save.
        /// </summary>
        private string deletedIntroVideo = string.Empty;

        // Global Training Manager Service constructor
        public TrainingManagerEditorGlobalService(IConfiguration configuration, IGUIService GUIService, ILocalizationService localization, ISimulatorModes simModes)
        {
            // Set this references
            _configuration = configuration;
            _guiService = GUIService;
            _localization = localization;
            _simModes = simModes;

            // Initialize config parameters
            if (!Directory.Exists(Application.streamingAssetsPath + "/TrainingManager"))
            {
                // Created up front so the Id setter can list the subfolders of this root without a
                // missing-directory exception.
                Directory.CreateDirectory(Application.streamingAssetsPath + "/TrainingManager");
            }

            // Initialize configured parameters with default values
            _configuredParameters = new List<Param>();

            // Init resources list
            _resources = new List<TMResource>();

            //Crear Gestores
            TMSpawnPointsManager = new TrainingManagerEditorSpawnPointsManager();
            TMAssetsManager = new TrainingManagerEditorAssetsManager();
            TMTriggersManager = new TrainingManagerEditorTriggersManager();
            TMGoalsManager = new TrainingManagerEditorGoalsManager();
            TMInfractionsManager = new TrainingManagerEditorInfractionsManager();
            TMUserVehicleScriptsManager = new TrainingManagerEditorUserVehicleScriptsManager();
            TMRuntimeScriptsManager = new TrainingManagerEditorRuntimeScriptsManager();

        }

        /// <summary>
        /// Builds the data sources, switches the GUI into editor input when running in
        /// training-manager mode, loads the infraction catalogue and then raises OnServiceReady.
        /// </summary>
        public void GlobalInitialization()
        {
            // Hide all GUI
            _guiService.HideAllScreens();

            // Initialize references
            _dataSources = new DataSources();
            _dataSources.Initialize(_configuration, _localization);

            if(_simModes.IsTrainingManagerMode())
            {
                // Esto es para simulacion TrainingManager
                PseudoSimescarGUIService psg = _guiService.GetUIRoot().GetComponent<PseudoSimescarGUIService>();
                if (psg != null)
                    psg.EnableStandaloneInput();

                List<HUDMonitor> huds = _guiService.GetMonitors;
                foreach (HUDMonitor monitor in huds)
                {
                    // Turning off each monitor's raycaster stops the HUD canvases from catching
                    // pointer input meant for the editor.
                    GraphicRaycaster gr = monitor.GetComponent<GraphicRaycaster>();
                    gr.enabled = false;
                }
            }

            TMInfractionsManager.LoadInfractions(configuration);

            // Service is ready
            IsServiceReady = true;
            // IsServiceReady is set before the event fires, so handlers already see the service as
            // ready.
            if (ObjectUtil.IsNotNull(OnServiceReady)) OnServiceReady(this);
        }

        /// <summary>
        /// Set a new locution with alias and text
        /// </summary>
        /// <param name="locution">Locution</param>
        private void SetLocution(TMText locution)
        {
            if (ObjectUtil.IsNotNull(_exerciseLocutions.GetLocution(locution.Alias)))
            {
                // if locution already exists, then modify it
                _exerciseLocutions.ModifyLocution(locution);
            }
            else
            {
                // else, add it
                _exerciseLocutions.AddLocution(locution);
            }
        }

        /// <summary>
        /// Needs the locution set from CreateExerciseFolders or LoadExerciseTemplate; an empty
        /// alias returns null and stores nothing, while a null alias is not caught here.
        /// </summary>
        public TMText AddOrModifyExerciseLocution(string alias, string text, bool locked = false)
        {
            if (alias == string.Empty) return null;

            TMText locution = new TMText();
            locution.Alias = alias;
            locution.Text = text;
            // Stored as the bool's text form, "True" or "False".
            locution.Locked = locked.ToString();

            // Store also in locutions
            SetLocution(locution);
            return locution;
        }

        public void AddOrModifyExerciseLocution(TMText locution)
        {
            if (locution.Alias == string.Empty) return;
            SetLocution(locution);
        }

        public TMText GetLocution(string alias)
        {
            Assert.IsFalse(alias == string.Empty, "Trying to get the locution for an empty text");
            // The assertion only guards empty aliases; a missing alias is handled by the locution
            // set itself.
            return _exerciseLocutions.GetLocution(alias);
        }

        public List<TMText> GetLocutions()
        {
            return _exerciseLocutions.Locutions;
        }

        public void DeleteLocution(string alias)
        {
            _exerciseLocutions.RemoveLocution(alias);
        }

        /// <summary>
        /// Replaces the whole locution set with the file's contents, so edits not yet saved are
        /// lost.
        /// </summary>
        private void LoadLocutions(string filePath)
        {
            FileStream locFile = new FileStream(filePath, FileMode.Open);

            XmlSerializer serializer = new XmlSerializer(typeof(TMExerciseLocutions), new XmlRootAttribute { ElementName = "TMExerciseLocutions" });

            // DTD processing is prohibited and no resolver is set, so the file cannot pull in
            // external entities.
            XmlReader reader = XmlReader.Create(locFile, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            _exerciseLocutions = (TMExerciseLocutions)serializer.Deserialize(reader);

            locFile.Close();
        }

        #region Validation

        /// <summary>
        /// Returns the first failing code: template presence, then id, title and description, then
        /// spawn points, triggers, assets, goals and infractions in that order; later checks do not
        /// run once one fails.
        /// </summary>
        public int ValidateExercise()
        {
            if (ObjectUtil.IsNull(_exerciseTemplate)) return (int)ErrorCodes.UNATTENDED;
            if (string.IsNullOrEmpty(_exerciseTemplate.Id)) return (int)ErrorCodes.ID_NOT_DEFINED;
            if (string.IsNullOrEmpty(_exerciseTemplate.Title)) return (int)ErrorCodes.TITLE_NOT_DEFINED;
            if (string.IsNullOrEmpty(_exerciseTemplate.Description)) return (int)ErrorCodes.DESCRIPTION_NOT_DEFINED;
            int error = TMSpawnPointsManager.Validate();
            if (error != (int)ErrorCodes.VALID) return error;
            error = TMTriggersManager.Validate();
            if (error != (int)ErrorCodes.VALID) return error;
            error = TMAssetsManager.Validate();
            if (error != (int)ErrorCodes.VALID) return error;
            error = TMGoalsManager.Validate();
            if (error != (int)ErrorCodes.VALID) return error;
            error = TMInfractionsManager.Validate();
            if (error != (int)ErrorCodes.VALID) return error;
            return (int)ErrorCodes.VALID;
        }

        /// <summary>
        /// Only the three incoherence codes map to a manager that can name the offending item;
        /// every other code yields an empty string.
        /// </summary>
        public string FirstWrongItem(int errorId)
        {
            if (errorId == (int)ErrorCodes.INCOHERENT_TRIGGER_ASSET)
                return TMTriggersManager.FirstWrongItem();
            else if (errorId == (int)ErrorCodes.INCOHERENT_SPAWNPOINT_ASSET)
                return TMSpawnPointsManager.FirstWrongItem();
            else if (errorId == (int)ErrorCodes.INCOHERENT_ASSET_SCRIPT)
                return TMAssetsManager.FirstWrongItem();
            else return string.Empty;
        }

        #endregion

        public void Dispose()
        {
        }

        /// <summary>
        /// Starts a blank exercise from the current id, title and description, wires every
        /// sub-manager to it and clears the pending resources, pending intro-video deletion and
        /// configured parameters.
        /// </summary>
        public void CreateExerciseTemplate()
        {
            _templateDB = new ExerciseTemplateDB();
            _exerciseTemplate = new ExerciseTemplate(_id, _title, _description);
            _exerciseTemplate.TrainingManagerExercise.Product = "Prostruck";
            // Country and language come from the running configuration, so the exercise records
            // the locale it was authored in.
            _exerciseTemplate.TrainingManagerExercise.Country = _configuration.Country;
            _exerciseTemplate.TrainingManagerExercise.Language = _configuration.Language;

            //Iniciar los componentes
            TMSpawnPointsManager.Init(_exerciseTemplate);
            TMAssetsManager.Init(_exerciseTemplate);
            TMTriggersManager.Init(_exerciseTemplate);
            TMGoalsManager.Init(_exerciseTemplate);
            TMInfractionsManager.Init(_exerciseTemplate);
            TMUserVehicleScriptsManager.Init(_exerciseTemplate);
            TMRuntimeScriptsManager.Init(_exerciseTemplate);

            // Reset resources
            _resources.Clear();
            deletedIntroVideo = string.Empty;

            // Clear parameters to start a new project
            _configuredParameters.Clear();

            OnNewExercise?.Invoke();
        }

        /// <summary>
        /// With sharedKey a key may hold several values and a call toggles one pair: calling
        /// ("ROAD","A") twice adds then removes it. Without sharedKey the key holds one value that
        /// is added or overwritten.
        /// </summary>
        public void AddExerciseParam(string paramName, string value, bool sharedKey = true)
        {
            Param p;
            if (sharedKey)
                p = _configuredParameters.FirstOrDefault(s => s.key == paramName && s.value == value);
            else
                p = _configuredParameters.FirstOrDefault(s => s.key == paramName);
            if (p == null)
            {
                p = new Param(paramName, value);
                _configuredParameters.Add(p);
            }
            else
            {
                if (sharedKey)
                    _configuredParameters.Remove(p);
                else
                    p.value = value;
            }
        }

        /// <summary>
        /// Returns the first stored value for the key, or an empty string when none is found; other
        /// values of a shared key are not returned.
        /// </summary>
        public string GetExerciseParam(string paramName)
        {
            foreach (Param p in _configuredParameters)
            {
                if (string.Equals(p.key, paramName))
                    return p.value;
            }
            return string.Empty;
        }

        public void SetTrainingManagerEvaluationMode(bool objetives, bool points, bool evaluation)
        {
            // Each flag is written directly into the exercise; the single-flag setters below
            // change only one of them.
            _exerciseTemplate.TrainingManagerExercise.EvaluationModeObjetives = objetives;
            _exerciseTemplate.TrainingManagerExercise.EvaluationModePoints = points;
            _exerciseTemplate.TrainingManagerExercise.EvaluationModeEvaluation = evaluation;
        }

        public void SetTMEvaluationModeObjectives(bool value)
        {
            _exerciseTemplate.TrainingManagerExercise.EvaluationModeObjetives = value;
        }

        public void SetTMEvaluationModeInfractions(bool value)
        {
            _exerciseTemplate.TrainingManagerExercise.EvaluationModePoints = value;
        }

        public void SetTMEvaluationStartingPoints(int points)
        {
            _exerciseTemplate.TrainingManagerExercise.TotalLicensePoints = points;
        }

        public int GetTMTotalLicensePoints()
        {
            return _exerciseTemplate.TrainingManagerExercise.TotalLicensePoints;
        }

        /// <summary>
        /// Add parameters that has been configured in the project
        /// </summary>
        /// <param name="parameters">Template parameters</param>
        public void ConfigParamsExerciseTemplate(List<Param> parameters)
        {
            // Get default params with default values
            Dictionary<string, string> defaultParams = ParamHelper.DefaultParams();

            // Every value configured for a key is collected under that key, and defaults fill only
            // keys nobody set.
            Dictionary<string, List<string>> mergedParams = new Dictionary<string, List<string>>();
            // Add all the default param names in the merged params with an empty struct
            foreach (string name in defaultParams.Keys)
            {
                mergedParams[name] = new List<string>();
            }

            // Add all the params that are configured in the project
            foreach (Param param in parameters)
            {
                // Keys not in the defaults are kept too, so custom parameters survive the merge.
                if (!mergedParams.ContainsKey(param.key))
                    mergedParams[param.key] = new List<string>();
                mergedParams[param.key].Add(param.value);
            }

            // Add default params for those that the user does not configure
            foreach (string name in defaultParams.Keys)
            {
                // If it was not added the default value, add it now
                if (mergedParams[name].Count == 0)
                    mergedParams[name].Add(defaultParams[name]);
            }

            // Copy it to an array
            List<Param> parametersToArray = new List<Param>();

            foreach (string name in mergedParams.Keys)
            {
                // Each key becomes one Param carrying all its values as an array.
                parametersToArray.Add(new Param(name, mergedParams[name].ToArray()));
            }

            // Store the params
            _exerciseTemplate.Parameters = parametersToArray.ToArray();
            // Clear temporary dictionary
            mergedParams.Clear();
            parametersToArray.Clear();
        }

        /// <summary>
        /// Writes the current exercise to disk and zips it; the order matters because each step
        /// feeds files or data into the next.
        /// </summary>
        public void SaveExerciseTemplate()
        {
            // Stored with sharedKey false so repeated saves overwrite the single session-time
            // value, and before the merge below so it reaches the template.
            AddExerciseParam("SESSION_TIME", _exerciseTemplate.ExerciseTime.ToString(), false);
            //Comprobar pistas y aplicar monitor
            StoreResources();

            //Generar e incorporar script de custom items
            SaveItemScripts();
            //No borrar scripts hasta que no se guarden las rutas para despues cambiarlas
            CleanItemScripts();

            // Runs after the resource and script steps so the template written next holds the
            // merged parameter set.
            ConfigParamsExerciseTemplate(_configuredParameters);

            // Store new template database
            _templateDB.AddTemplate(_exerciseTemplate);

            // Save changes to disk
            string filePath = _exercisePath + "/" + _exerciseTemplate.Id + ".tm";
            // The template file is named after the exercise id inside the exercise folder.
            ExerciseTemplateDB.SaveExerciseTemplateFile(_templateDB, filePath);

            // Written before compression so the zip includes the locution file.
            SaveLocutionsToFile();

            //Compress videos, maps, locutions and templates in an ExerciseName.zip file
            CompressExercise();

            OnSaveExerciseTemplateSuccess?.Invoke();
        }

        /// <summary>
        /// Packs the whole exercise folder into a zip named after the folder and placed beside it.
        /// </summary>
        private void CompressExercise()
        {
            string zipPath = _exercisePath + ".zip";
            // An existing archive is deleted first so the new one is built from the current folder
            // only, not on top of the old archive.
            if (File.Exists(zipPath))
            {
                File.Delete(zipPath);
            }
            using (ZipFile zip = new ZipFile(zipPath, System.Console.Out))
            {
                zip.AddDirectory(_exercisePath);
                zip.Save();
            }
        }

        public void SaveLocutionsToFile()
        {
            // One locution file per language, named id_language.loc; LoadExerciseTemplate reads
            // back the same name for the current language.
            string locutionsPath = _exercisePath + "/locutions/" + _exerciseTemplate.Id + "_" + _configuration.Language + ".loc";
            TMExerciseLocutions.SaveFile(_exerciseLocutions, locutionsPath);
        }

        /// <summary>
        /// Only assets, spawn points and triggers write scripts at save time; the other managers
        /// are not asked.
        /// </summary>
        public void SaveItemScripts()
        {
            TMAssetsManager.SaveScripts();
            TMSpawnPointsManager.SaveScripts();
            TMTriggersManager.SaveScripts();
        }

        /// <summary>
        /// Loads the template file, takes its folder as the exercise path, loads and registers the
        /// locutions for the current language, then rebuilds every sub-manager from the loaded
        /// template.
        /// </summary>
        public void LoadExerciseTemplate(string path)
        {
            // Load the exercise template database
            ExerciseTemplateDB templateDB = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true);


            // Keeps everything before the last slash or backslash, e.g. .../TrainingManager/X/X.tm
            // becomes .../TrainingManager/X; a path with neither makes Substring throw.
            _exercisePath = path.Substring(0, path.LastIndexOfAny(new[] { '\\', '/' }));

            // Store the loaded template to the global variable
            _templateDB = templateDB;
            // For the TrainingManager, it always takes the first exercise
            _exerciseTemplate = templateDB.GetTemplate();

            // Load locutions of the new exercise and put it into the exercise
            string lanPath = _exercisePath + "/locutions/" + _exerciseTemplate.Id + "_" + _configuration.Language + ".loc";
            // Must precede LocalizeGoals, which looks goal aliases up in this locution set.
            LoadLocutions(lanPath);

            // Load TM locutions for the current language
            _localization.AddText(_exerciseLocutions.GetLocutionsDictionary());

            // Localize the exercise descriptions and title
            LocalizeGoals(_exerciseTemplate.TrainingManagerExercise.Goals);



            //Iniciar los componentes
            TMSpawnPointsManager.Init(_exerciseTemplate);
            TMAssetsManager.Init(_exerciseTemplate);
            TMTriggersManager.Init(_exerciseTemplate);
            TMGoalsManager.Init(_exerciseTemplate);
            TMInfractionsManager.Init(_exerciseTemplate);
            TMUserVehicleScriptsManager.Init(_exerciseTemplate);
            TMRuntimeScriptsManager.Init(_exerciseTemplate);

            // Reset resources
            _resources.Clear();
            deletedIntroVideo = string.Empty;

            // Clear parameters to start a new project. No vale, porque se pierden las que no son default
            _configuredParameters.Clear();

            OnLoadExerciseTemplateSuccess?.Invoke();
        }

        /// <summary>
        /// Overwrites each goal's text with the locution stored under its alias; a null list is
        /// ignored.
        /// </summary>
        public void LocalizeGoals(List<TMGoal> goals)
        {
            if (ObjectUtil.IsNull(goals)) return;

            foreach (TMGoal goal in goals)
            {
                // Store localized goal
                goal.Text = GetLocution(goal.Alias).Text;
            }
        }

        public void AddExerciseGoal(TMGoal goal)
        {
            _exerciseTemplate.TrainingManagerExercise.AddGoal(goal);
        }

        /// <summary>
        /// Creates the exercise folder and its four subfolders and starts an empty locution set,
        /// which the locution methods need before first use.
        /// </summary>
        public void CreateExerciseFolders()
        {
            // Crear la ruta de la nueva carpeta
            CreateExerciseFolder(_exercisePath);

            string imagesPath = _exercisePath + "/images";
            CreateExerciseFolder(imagesPath);

            string videosPath = _exercisePath + "/videos";
            CreateExerciseFolder(videosPath);

            string locutionsPath = _exercisePath + "/locutions";
            CreateExerciseFolder(locutionsPath);

            string scriptsPath = _exercisePath + "/scripts";
            CreateExerciseFolder(scriptsPath);

            // New empty locutions
            _exerciseLocutions = new TMExerciseLocutions();
        }

        public void DeleteExerciseFolders()
        {
            // Deletes the folder recursively with everything in it; the zip beside it is not
            // touched.
            Directory.Delete(_exercisePath, true);
        }

        /// <summary>
        /// Moves the pending resources into the exercise: the removed intro video is deleted,
        /// images are copied into the images folder, videos are handed to OnSaveVideo, and each
        /// resource is recorded in the template with only its file name.
        /// </summary>
        private void StoreResources()
        {
            string videosPath = _exercisePath + "/videos/";
            string imagesPath = _exercisePath + "/images/";

            if (deletedIntroVideo!=string.Empty)
            {
                File.Delete(videosPath+deletedIntroVideo);
                deletedIntroVideo = String.Empty;
            }

            foreach (TMResource res in _resources)
            {
                // Depending on its type, do the correct action
                if (res.Type == (int)ResourceType.Image)
                {
                    // The folder is emptied before each copy, so the images folder ends holding
                    // just the last image stored.
                    CleanDirectory(imagesPath);
                    // Store image to trainingmanager
                    string destImg = imagesPath + Path.GetFileName(res.Path);
                    File.Copy(res.Path, destImg);
                }
                else if (res.Type == (int)ResourceType.Video)
                {
                    CleanDirectory(videosPath);
                    // Treat video, depending if it is on custom mode or not.
                    string destVid = videosPath + Path.GetFileName(res.Path);
                    // The video file is written only by a subscriber; with none, the resource is
                    // still recorded but no file reaches the videos folder.
                    if (OnSaveVideo != null)
                        OnSaveVideo?.Invoke(res.Path, destVid);

                }
                // Change path 
                res.Path = Path.GetFileName(res.Path);

                // Add resource to trainingmanager
                _exerciseTemplate.TrainingManagerExercise.AddResource(res);
            }

            // Erase the resources
            _resources.Clear();
        }

        private void CleanDirectory(string path)
        {
            DirectoryInfo directory = new DirectoryInfo(path);
            foreach (FileInfo file in directory.GetFiles()) file.Delete();
        }

        /// <summary>
        /// Drops any pending resource of this type and the template's own one, so each type holds
        /// at most one resource; a dropped video is remembered for deletion at save.
        /// </summary>
        public void RemoveUniqueResource(int type)
        {
            TMResource _res = _resources.FirstOrDefault(res => res.Type == type);
            if (ObjectUtil.IsNotNull(_res)) _resources.Remove(_res);
            var currentRes = _exerciseTemplate.TrainingManagerExercise.RemoveUniqueResource(type);
            if(ObjectUtil.IsNotNull(currentRes) && type == (int)ResourceType.Video)
                deletedIntroVideo = currentRes.Path;
        }

        /// <summary>
        /// Queues a file to be copied into the exercise on the next save, replacing any earlier
        /// resource of the same type.
        /// </summary>
        public void CopyResource(string fullPath, ResourceType type,bool startingItem)
        {
            RemoveUniqueResource((int)type);

            TMResource TMRes = new TMResource
            {
                Id = Guid.NewGuid().GetHashCode(),
                Path = fullPath,
                Type = (int)type,
                Checksum = "Checksum",
                StartingItem = startingItem
            };

            // Images and videos get fixed aliases; other types are left without one.
            if (type == ResourceType.Image)
                TMRes.Alias = "profile_image";
            else if(type == ResourceType.Video)
                TMRes.Alias = "main_video";

            _resources.Add(TMRes);
        }

        private void CreateExerciseFolder(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Returns the full path of the template's first video resource, or null when it has none;
        /// pending resources not yet saved are not seen.
        /// </summary>
        public string GetVideoPath()
        {
            TMResource res = _exerciseTemplate.TrainingManagerExercise.Resources.FirstOrDefault(r => r.Type == (int)ResourceType.Video);
            string result = null;
            if (ObjectUtil.IsNotNull(res))
            {
                result = _exercisePath + "/videos/" + res.Path;
            }
            return result;
        }

        public string GetImagePath()
        {
            TMResource res = _exerciseTemplate.TrainingManagerExercise.Resources.FirstOrDefault(r => r.Type == (int)ResourceType.Image);
            string result = null;
            if (ObjectUtil.IsNotNull(res))
            {
                result = _exercisePath + "/images/" + res.Path;
            }
            return result;
        }

        /// <summary>
        /// Reads the parameter catalogue of the product's first exercise template in the
        /// configuration and returns the values for the key, or null when absent.
        /// </summary>
        public string[] GetParamValues(string key)
        {
            foreach (Param param in _configuration.ExerciseTemplatesDB[_configuration.ProductExercises[0]].Parameters)
            {
                if (param.key == key)
                {
                    return param.values;
                }
            }

            return null;
        }

        public static string SystemExercisePath()
        {
            return Application.streamingAssetsPath + "/TrainingManager/";
        }

        /// <summary>
        /// Builds the path of a .ms script file inside the scripts folder; the file is only deleted
        /// during the next save.
        /// </summary>
        public void AddScriptToRemove(string fileName)
        {
            string scriptsPath = _exercisePath + "/scripts/";
            scriptsToRemove.Add(scriptsPath + fileName + ".ms");
        }

        /// <summary>
        /// Deletes each queued script and empties the queue so later saves do not try again.
        /// </summary>
        private void CleanItemScripts()
        {
            foreach (string path in scriptsToRemove)
            {
                File.Delete(path);
            }
            scriptsToRemove.Clear();
        }

    }

}
