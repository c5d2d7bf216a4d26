using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Listener for Login or Demo buttons in MainMenu.
/// - Controls on Enable and on hover logics applied on both buttons.
/// </summary>

public class ChooseLoginOrDemoListener : MonoBehaviour {

	public GameObject loginButton;
	public Image loginSprite;

	public GameObject demoButton;
	public Image demoSprite;

	/// <summary>
	/// The hovered button's sprite is set fully opaque and the other to half alpha. Any other
	/// object dims both. Only alpha changes, and Color is a struct, so each copy is written back.
	/// </summary>
	private void HandleOnHover(GameObject go, bool state)
	{
		if (go == loginButton) // login detected
		{
			Color clr = loginSprite.color;clr.a = 1f;loginSprite.color = clr;
			clr = demoSprite.color;clr.a = 0.5f; demoSprite.color = clr;
		}
		else if (go == demoButton) // demo detected
		{
			Color clr = demoSprite.color; clr.a = 1f; demoSprite.color = clr;
			clr = loginSprite.color; clr.a = 0.5f; loginSprite.color = clr;
		}
		else // none detected
		{ 
			Color clr = demoSprite.color; clr.a = 0.5f; demoSprite.color = clr;
			clr = loginSprite.color; clr.a = 0.5f; loginSprite.color = clr;
		}
	
	}

	// Use this for initialization
	void OnEnable () {
		// Selecting the login button whenever the menu is enabled gives navigation a starting
		// point.
		EventSystem.current.SetSelectedGameObject(loginButton);
	}

	void OnDisable(){

	}	
}
