/*
 * UI panel for a goal with a title field and a repetition counter. The counter's text is parsed as
 * an integer on each button press, and the buttons keep the value between 1 and maxRepetitions.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoalConfController : MonoBehaviour
{
    #region Properties
    [SerializeField]
    private int maxRepetitions = 99;

    public TMP_InputField Title;
    public TextMeshProUGUI Repetitions;
    public TextMeshProUGUI InternVariable;
    public Button IncreaseButton;
    public Button DecreaseButton;
    public Button DeleteButton;

    #endregion Properties
    #region Public Methods

    /// <summary>
    /// Stops at the cap; with the default of 99, pressing at 99 leaves the text unchanged, and from
    /// 98 it becomes 99.
    /// </summary>
    public void IncreaseRepetitions()
    {
        int repValue = System.Convert.ToInt32(Repetitions.text);
        if (repValue < maxRepetitions)
        {
            repValue = repValue + 1;
            Repetitions.text = repValue.ToString();
        }
    }

    /// <summary>
    /// Decrease the repetitions by one
    /// </summary>
    public void DecreaseRepetitions()
    {
        int repValue = System.Convert.ToInt32(Repetitions.text);
        if (repValue > 1)
        {
            repValue = repValue - 1;
            Repetitions.text = repValue.ToString();
        }
    }
    #endregion Public Methods
}
