/*
 * Lets six Unity toggles choose an exercise length in seconds and keeps them in step with the
 * exercise held by the injected editor service. Construct stores the service, maps each toggle to
 * its value, 300 to 1800 in steps of 300, and hooks every toggle's change event to
 * ToggleValueChanged. CheckToggle reads the exercise's current time and turns on the matching
 * toggle, which through that event writes the value back to the exercise.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.Utils
{
    public class TimerController : MonoBehaviour
    {
        public Toggle Toggle5min;
        public Toggle Toggle10min;
        public Toggle Toggle15min;
        public Toggle Toggle20min;
        public Toggle Toggle25min;
        public Toggle Toggle30min;

        private ITrainingManagerEditorGlobalService _tmGlobalService;
        private Dictionary<Toggle, int> _toggleTimerValues = new Dictionary<Toggle, int>();

        /// <summary>
        /// Zenject calls this during injection, and the six toggle fields must already be assigned:
        /// a null field makes Dictionary.Add throw ArgumentNullException, and the same toggle in
        /// two fields throws ArgumentException.
        /// </summary>
        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tmGlobalService)
        {
            _tmGlobalService = tmGlobalService;
            InitToggles();
        }

        private void InitToggles()
        {
            // Values are minutes times 60, for example 5 min gives 300.
            _toggleTimerValues.Add(Toggle5min, 300);
            _toggleTimerValues.Add(Toggle10min, 600);
            _toggleTimerValues.Add(Toggle15min, 900);
            _toggleTimerValues.Add(Toggle20min, 1200);
            _toggleTimerValues.Add(Toggle25min, 1500);
            _toggleTimerValues.Add(Toggle30min, 1800);

            var toggles = new List<Toggle>() { Toggle5min, Toggle10min, Toggle15min, Toggle20min, Toggle25min, Toggle30min };
            foreach (var timerToggle in toggles)
            {
                // The foreach variable is new on each pass, so each listener passes its own
                // toggle. The bool is not needed because ToggleValueChanged reads isOn itself.
                timerToggle.onValueChanged.AddListener((bool n) => {
                    ToggleValueChanged(timerToggle);
                });
            }
        }

        public void CheckToggle()
        {
            if (_tmGlobalService.Exercise != null)
            {
                // Turning every toggle off first makes the following isOn = true a real change, so
                // Unity raises onValueChanged even when that toggle was already on. The off events
                // are ignored by ToggleValueChanged.
                ClearToggles();

                switch (_tmGlobalService.Exercise.ExerciseTime)
                {
                    case 300:
                        Toggle5min.isOn = true;
                        break;
                    case 600:
                        Toggle10min.isOn = true;
                        break;
                    case 900:
                        Toggle15min.isOn = true;
                        break;
                    case 1200:
                        Toggle20min.isOn = true;
                        break;
                    case 1500:
                        Toggle25min.isOn = true;
                        break;
                    // Any time not listed selects the 30-minute toggle, whose listener then stores
                    // 1800; for example, an ExerciseTime of 450 becomes 1800.
                    default:
                    case 1800:
                        Toggle30min.isOn = true;
                        break;
                }
            }
        }

        private void ClearToggles()
        {
             Toggle5min.isOn = false;
             Toggle10min.isOn = false;
             Toggle15min.isOn = false;
             Toggle20min.isOn = false;
             Toggle25min.isOn = false;
             Toggle30min.isOn = false;
        }

        private void ToggleValueChanged(Toggle toggle)
        {
            // Only a toggle turning on writes its seconds. Exercise is read without a null check,
            // so an exercise must be loaded whenever a toggle is switched on.
            if(toggle.isOn)
            {
                _tmGlobalService.Exercise.ExerciseTime = _toggleTimerValues[toggle];
            }
        }
    }
}
