/*
 * A Unity menu component for the training-manager editor that reads the first product exercise's
 * template parameters from configuration. It pulls their values from scene UI controls found by
 * GameObject name and passes template actions to the editor global service. Awake makes sure the
 * working folder exists and casts the injected service to its concrete type, which every later
 * call relies on. LaunchNewExercise copies the exercise's parameters into the context, switches to
 * CREATE mode, loads scene 1 and changes the GUI screen once that scene has loaded.
 */
using UnityEngine;
using Zenject;
using TellaDor;
using TellaDor.Services;
using TellaDor.Configuration;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.TrainingManager;

namespace TrainingManager
{
    public class TMConfigMenu : MonoBehaviour
    {
        [SerializeField]
        private Texture2D normalCursorSprite;
        [SerializeField]
        private Vector2 cursorHotspot;

        [Inject]
        private IConfiguration _configuration;
        [Inject]
        private IContextService _context;
        [Inject]
        private IBundleService _bundleService;
        [Inject]
        private ITrainingManagerEditorGlobalService _trainingManagerGlobalService;
        [Inject]
        private IGUIService _guiService;

        private TrainingManagerEditorGlobalService _tmGlobal;
        private Dictionary<string, string> _scenarios = new Dictionary<string, string>();
        private string id = "0";
        private List<Param> _parameters = new List<Param>();

        public event Action OnExerciseSaved;

        private void Awake()
        {
            // A relative path, so the folder is created under the process's current working
            // directory.
            if (!Directory.Exists("TrainingManager"))
                Directory.CreateDirectory("TrainingManager");

            // The as cast yields null if another implementation is injected, and then every
            // _tmGlobal call in this class throws.
            _tmGlobal = _trainingManagerGlobalService as TrainingManagerEditorGlobalService;
            Cursor.SetCursor(normalCursorSprite, cursorHotspot, CursorMode.Auto);
        }

        private bool IsExerciseGlobalParam(string key)
        {
            if (key == "VEHICLE_TYPE")
                return true;

            return false;
        }

        /// <summary>
        /// A parameter counts as a toggle only with exactly two values, the first being "ACTIVATE":
        /// {"ACTIVATE","DEACTIVATE"} is a toggle, while {"ACTIVATE","A","B"} is handled as a
        /// dropdown.
        /// </summary>
        private bool IsToggleOption(string[] values)
        {

            return (values.Length == 2 && values[0] == "ACTIVATE");
        }

        /// <summary>
        /// Rebuilds _parameters on each call. A dropdown contributes its displayed caption text,
        /// not its index. Keys with no matching GameObject are logged and left out. The list is
        /// sent to the service only when the flag is true.
        /// </summary>
        public void ConfigParams(bool configParamsExerciseTemplate)
        {
            _parameters = new List<Param>();
            foreach (Param param in _configuration.ExerciseTemplatesDB[_configuration.ProductExercises[0]].Parameters)
            {

                var type = GameObject.Find(param.key);
                if (ObjectUtil.IsNotNull(type))
                {
                    string value = "";
                    if (IsToggleOption(param.values))
                    {
                        Toggle toggle = type.GetComponentInChildren<Toggle>();
                        value = toggle.isOn ? "ACTIVATE" : "DEACTIVATE";
                    }
                    else
                    {
                        Dropdown dropdown = type.GetComponentInChildren<Dropdown>();
                        value = dropdown.captionText.text;
                    }
                    Param tmpParam = new Param(param.key, value);

                    _parameters.Add(tmpParam);
                }
                else
                {
                    Debug.Log(param.key + " not found");
                }
            }

            if (configParamsExerciseTemplate)
                _tmGlobal.ConfigParamsExerciseTemplate(_parameters);
        }


        private void LoadValues()
        {
            foreach (Param param in _configuration.ExerciseTemplatesDB[_configuration.ProductExercises[0]].Parameters)
            {
                // PlayerPrefs.GetInt returns 0 for a missing key, which turns a toggle off and
                // selects the first dropdown entry. Unlike ConfigParams, there is no null check on
                // the found GameObject.
                int defaultValue = PlayerPrefs.GetInt(param.key);
                var type = GameObject.Find(param.key);
                if (IsToggleOption(param.values))
                {
                    Toggle toggle = type.GetComponentInChildren<Toggle>();
                    toggle.isOn = (defaultValue == 1);
                }
                else
                {
                    Dropdown dropdown = type.GetComponentInChildren<Dropdown>();
                    dropdown.value = defaultValue;
                }
            }
        }

 
        public void CreateExerciseTemplate()
        {
            // The "N" format gives 32 hex digits with no hyphens; the id is assigned before the
            // create calls run.
            _tmGlobal.Id = Guid.NewGuid().ToString("N");
            _tmGlobal.CreateExerciseTemplate();
            _tmGlobal.CreateExerciseFolders();           
        }

        public void DeleteExerciseTemplate()
        {
            _tmGlobal.DeleteExerciseFolders();
        }

        public void SaveExerciseTemplate()
        {
            _tmGlobal.SaveExerciseTemplate();
            OnExerciseSaved?.Invoke();
        }

        private void AddParameterToContext(string key, string value)
        {
            // Null or empty values are skipped, so any earlier context value for that key is kept.
            if (!string.IsNullOrEmpty(value))
            {
                _context.OriginalExerciseParameteres[key] = value;
            }
        }
        public void LaunchNewExercise()
        {
            _tmGlobal.Mode = TrainingManagerEditorGlobalService.TrainingManagerMode.CREATE;
            foreach (Param param in _trainingManagerGlobalService.Exercise.Parameters)
            {
                AddParameterToContext(param.key, param.value);
            }
            _context.CurrentExerciseConfiguration = new ExerciseConfiguration(_trainingManagerGlobalService.Exercise);
            // Subscribed before LoadScene so the handler is in place when the load completes.
            SceneManager.sceneLoaded += LoadScreen;
            SceneManager.LoadScene(1, LoadSceneMode.Single);
        }

        private void LoadScreen(Scene arg0, LoadSceneMode arg1)
        {
            // Unsubscribing first means the screen change runs once per launch instead of on every
            // later scene load.
            SceneManager.sceneLoaded -= LoadScreen;
            _guiService.ChangeScreen("InteropInterludeScreen");
        }
    }
}
