/*
 * Builds a panel of on/off toggles for optional vehicle equipment and mirrors each toggle's state
 * into the exercise parameters held by the training manager service. Injection fills the panel
 * with a fixed starting set of toggles and subscribes to the new-exercise and template-loaded
 * events. GetVehicleParams rebuilds the panel from the equipment the vehicle database reports for
 * the current VEHICLE_TYPE parameter. Each toggle's GameObject name serves as both its parameter
 * key and its icon key. Each user change stores the on or off value under that key and then raises
 * OnToggleValueChanged.
 */
using TellaDor.Services;
using TellaDor.Services.SceneController;
using TellaDor.Services.TrainingManager;
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using System.Linq;
using TellaDor.Constants;
using TMPro;

namespace TrainingManager.UI
{
    public class AdvancedVehicleConfig : MonoBehaviour
    {
        public GameObject ChildPanel = null;
        public Toggle ToggleItem = null;
        public TextMeshProUGUI TitleText;

        [SerializeField] 
        ToggleIconDictionary toggleIconDic; 
        #region Private variables
        /// <summary>
        /// Value stored for a switched-on toggle, and the only stored value that turns a toggle on
        /// when a template loads; being serialized, the inspector can override this default.
        /// </summary>
        [SerializeField]
        private string toggleOnValue = "ACTIVATE";
        /// <summary>
        /// Value stored when a toggle is switched off; unlike the on value it is not serialized.
        /// </summary>
        private string toggleOffValue = "DEACTIVATE";

        #endregion

        /// <summary>
        /// Raised with this component after each toggle change, once the new parameter has been
        /// stored.
        /// </summary>
        public AdvancedConfigEvent OnToggleValueChanged;

        private ITrainingManagerEditorGlobalService _trainingManagerGlobalService;
        private ILocalizationService _localizationService;
        private IVehicleDatabaseService _vehicleDb;

        #region Initialization
        private void Awake()
        {
            // All other methods dereference these two fields without checks.
            UnityEngine.Assertions.Assert.IsNotNull(ChildPanel, "AdvancedVehicleConfig can not populate the toggle items into a null panel.");
            UnityEngine.Assertions.Assert.IsNotNull(ToggleItem, "Are you trying to populate a null item?");
        }

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService trainingManagerGlobalService, IVehicleDatabaseService vehicleDb, ILocalizationService localizationService)
        {
            _trainingManagerGlobalService = trainingManagerGlobalService;
            _vehicleDb = vehicleDb;
            _localizationService = localizationService;
            // These toggles are created during injection, before any vehicle is chosen;
            // GetVehicleParams later destroys them and builds the set for the selected vehicle.
            InitCommonParams();
            InitTruckParams();
            _trainingManagerGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
            _trainingManagerGlobalService.OnNewExercise += HandleOnNewExercise;
        }

        private void HandleOnNewExercise()
        {
            SetDefaultValue();
        }

        private void HandleOnLoadExerciseTemplateSuccess()
        {
			// Syncs each existing toggle by GameObject name: it turns on only if a parameter with
			// that key holds exactly the on value, so DEACTIVATE, any other value or a missing key
			// leaves it off. For example, SPEED_LIMITER=ACTIVATE turns that toggle on and stores
			// it again, while an absent ABS turns ABS off. A change to isOn also fires the
			// toggle's listener, which stores the value and raises OnToggleValueChanged.
			for (int i = 0; i < ChildPanel.transform.childCount; i++)
			{
                // With no exercise or no parameter list, no toggle is touched.
                if (_trainingManagerGlobalService.Exercise != null && _trainingManagerGlobalService.Exercise.Parameters != null)
                    {
                    // The parameter key must match the toggle game object name
                    Toggle toggle = ChildPanel.transform.GetChild(i).GetComponent<Toggle>();
                    TellaDor.Configuration.Param param = _trainingManagerGlobalService.Exercise.Parameters.FirstOrDefault(x => x.key == toggle.name && x.value == toggleOnValue);

                    if (param != null)
                    {
                        toggle.isOn = true;
                        _trainingManagerGlobalService.AddExerciseParam(toggle.name, param.value);
                    }
                    else toggle.isOn = false;
                }
			}
        }              
  
        /// <summary>
        /// Fetch and arrange vehicle config parameters
        /// </summary>
		public void GetVehicleParams()
        {
			// The panel is cleared first so repeated calls do not stack duplicate toggles; toggles
			// are then added in this fixed order, one per feature the vehicle record for
			// VEHICLE_TYPE reports.
			TransformUtils.DestroyAllChildrens(ChildPanel.transform);
            var type = _trainingManagerGlobalService.GetExerciseParam("VEHICLE_TYPE");
            if (_vehicleDb.GetByMenuKey(type).Inclinometer()) AddToggleParam("INCLINOMETER", "locution_1144");
            if (_vehicleDb.GetByMenuKey(type).SpeedLimiterOnBoard()) AddToggleParam("SPEED_LIMITER", "locution_0748");
            if (_vehicleDb.GetByMenuKey(type).ParkingSensorOnBoard()) AddToggleParam("PARKING_SENSOR", "locution_0716");
            if (_vehicleDb.GetByMenuKey(type).CruiseSpeedOnBoard()) AddToggleParam("CRUISE_SPEED", "locution_0752");
            if (_vehicleDb.GetByMenuKey(type).BlindSpotOnBoardOnBoard()) AddToggleParam("BLIND_SPOT_SENSOR", "locution_0756");
            if (_vehicleDb.GetByMenuKey(type).HasChainsAvailable()) AddToggleParam("CHAINS", "locution_1162");
            if (_vehicleDb.GetByMenuKey(type).ABS()) AddToggleParam("ABS", "locution_0719");
            if (_vehicleDb.GetByMenuKey(type).ASR()) AddToggleParam("ASR", "locution_0718");
            if (_vehicleDb.GetByMenuKey(type).ESP()) AddToggleParam("ESP", "locution_0717");
        }

        private void AddToggleParam(string option, string locution)
        {
            Toggle newOption = Instantiate(ToggleItem, ChildPanel.transform);
            // isOn is set before the listener is attached, so creating a toggle never stores a
            // parameter or raises the event; a value is stored only on a later change or through
            // SetDefaultValue.
            newOption.isOn = true;
            newOption.name = option;
            // The lambda captures this specific toggle, so the handler reads its name as the
            // parameter key.
            newOption.onValueChanged.AddListener((a) => { ToggleValueChanged(newOption); });
            var exToggle = newOption.GetComponent<ExerciseToggle>();
            exToggle.ParamName = option;
            // The prefab must carry an ExerciseToggle component and a TextMeshProUGUI child; the
            // label shows the localized text for the given key.
            TextMeshProUGUI newOptionLabel = newOption.GetComponentInChildren<TextMeshProUGUI>();
            newOptionLabel.text = _localizationService.Get(locution);
            // The option key doubles as the icon lookup key.
            SetToggleIcon(exToggle.Icon, newOption.name);
        }

        private void SetToggleIcon(Image toggleIcon, string icon)
        {
            // The sprite is left unchanged when the key is empty or has no entry in the
            // dictionary.
            if (!string.IsNullOrEmpty(icon)) if(toggleIconDic.ContainsKey(icon)) toggleIcon.sprite = toggleIconDic[icon];
        }

        /// <summary>
        /// Stores the toggle value into the exercise params
        /// </summary>
        /// <param name="toggle"></param>
        private void ToggleValueChanged(Toggle toggle)
        {
            // For example, switching CHAINS off stores CHAINS=DEACTIVATE and then notifies
            // listeners.
            string paramValue = toggle.isOn ? toggleOnValue : toggleOffValue;
            _trainingManagerGlobalService.AddExerciseParam(toggle.name, paramValue);
            OnToggleValueChanged.Invoke(this);
        }

        private void InitCommonParams()
        {
            // Common equipment toggles are created unconditionally, whatever the vehicle.
            AddToggleParam("PARKING_SENSOR", "locution_0716");
            AddToggleParam("ABS", "locution_0719");
            AddToggleParam("ASR", "locution_0718");            
            AddToggleParam("ESP", "locution_0717");
        }

        private void InitTruckParams()
        {
            // Also created at injection, alongside the common ones, before any vehicle type is
            // known.
            AddToggleParam("SPEED_LIMITER", "locution_0748");
            AddToggleParam("CRUISE_SPEED", "locution_0752");
            AddToggleParam("BLIND_SPOT_SENSOR", "locution_0756");
        }

        public void SetDefaultValue()
        {
           // Turns every toggle on and stores the on value explicitly, so toggles that were
           // already on, whose listener would not fire, still get a stored parameter. Nothing
           // happens without a loaded exercise that has a parameter list.
           for(int i = 0; i < ChildPanel.transform.childCount; i++)
            {
                if (_trainingManagerGlobalService.Exercise != null && _trainingManagerGlobalService.Exercise.Parameters != null)
                {
                    Toggle toggle = ChildPanel.transform.GetChild(i).GetComponent<Toggle>();
                    toggle.isOn = true;
                    _trainingManagerGlobalService.AddExerciseParam(toggle.name, toggleOnValue);
                }

            }
        }
            #endregion
        }
    }
