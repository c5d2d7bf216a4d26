using UnityEngine;
using UnityEngine.UI;

// The project's goal row of the in-game goals panel (HDES_IG_GoalsPanel.goals): the goal's name and its
// current/target value.
namespace TellaDor.HUD
{
    public class HUDGoalItem : MonoBehaviour
    {
        public Text goalName;
        public Text goalValue;
        public Image goalDone;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetGoalName(string name)
        {
            if (goalName != null) goalName.text = name;
        }

        public void SetGoalValue(int currentValue, int targetValue)
        {
            if (goalValue != null) goalValue.text = string.Format("{0}/{1}", currentValue, targetValue);
            if (goalDone != null) goalDone.gameObject.SetActive(currentValue >= targetValue);
        }
    }
}
