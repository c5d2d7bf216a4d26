/*
 * Holds the widgets of one infraction row and steps its point count, stored as the Points text,
 * within 1 to maxPoints.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfractionConfController : MonoBehaviour {
	public TextMeshProUGUI Points;
	public Button IncreaseButton, DecreaseButton, DeleteButton;
	public TMP_Dropdown InfractionDropdown;
	public TextMeshProUGUI InfractionText;
	public string Id { get; set; }

	[SerializeField]
	int maxPoints = 99;
    
	public void IncreasePoints() {
		// The Points text must parse as an integer. At 99 with the default limit, a click leaves
		// it at 99; at 1, a decrease leaves it at 1.
		int points = System.Convert.ToInt32(Points.text);
		if (points < maxPoints) {
			points++;
			Points.text = points.ToString();
		}
	}

	public void DecreasePoints() {
		int points = System.Convert.ToInt32(Points.text);
		if (points > 1) {
			points--;
			Points.text = points.ToString();
		}
	}
}
