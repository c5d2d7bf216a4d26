/*
 * Reports a click on this toggle to its ToggleGroupController with ParamName and the toggle's
 * current on/off state. It turns the toggle back on instead when no toggle in the group is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    public class ExerciseToggle : MonoBehaviour
    {
        [HideInInspector]
        public ToggleGroupController ToggleGroupController;

        public Toggle Toggle;

        public string ParamName;

        public Image Icon;

        public TMPro.TextMeshProUGUI Label;

        public void OnPointerClick()
        {
            if (ObjectUtil.IsNotNull(ToggleGroupController) && Toggle.interactable)
            {
                if (!Toggle.isOn)
                {
                    // A zero count means the group has no active toggle, so this toggle is
                    // switched back on and the controller is not told.
                    if (ToggleGroupController.CountActiveToggles() > 0)
                        ToggleGroupController.HandleSelectedExerciseParameter(ParamName, false);
                    else
                        Toggle.isOn = true;
                }
                else
                {
                    ToggleGroupController.HandleSelectedExerciseParameter(ParamName, true);
                }
            }
        }
    }
}
