/*
 * Copies the panel's anchored position and scale into public fields at start, then writes those
 * fields back every frame. Editing the fields therefore moves and scales the panel live, with the
 * z scale held at 1.
 */
using UnityEngine;

public class PanelCalibrator : MonoBehaviour {


	public float height;
	public float width;
	public float scaleX;
	public float scaleY;


	RectTransform panel;


	// Use this for initialization
	void Start () {

		panel = GetComponent<RectTransform> ();

		// Without a RectTransform the component disables itself, so Update never runs on a null
		// panel.
		if (!((bool)panel))
			enabled = false;
		else{
			width = panel.anchoredPosition.x;
			height = panel.anchoredPosition.y;
			scaleY = panel.localScale.y;
			scaleX = panel.localScale.x;
		}
	}

	// Update is called once per frame
	void Update () {
		panel.anchoredPosition = new Vector2 (width, height);
		panel.localScale = new Vector3 (scaleX, scaleY, 1);
	}
}
