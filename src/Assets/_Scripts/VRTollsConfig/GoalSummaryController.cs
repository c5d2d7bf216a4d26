/*
 * Holds the title and repetitions text of one goal summary entry.
 */
using TMPro;
using UnityEngine;

public class GoalSummaryController : MonoBehaviour
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Repetitions;

    public GoalSummaryController prueba;
}
