/*
 * Builds the configuration menu. On show it reads the product's list of parameter IDs, looks each
 * one up in the configuration DB, has the GUI service create a widget chosen by the parameter's
 * runtime type name, and fills it with the parameter. It then wires explicit navigation as a
 * vertical chain from the Cancel button through the widgets to the Accept button, restyles the
 * first and last buttons from a sprite atlas and selects the first widget. The injected Initialize
 * must run before ShowComponent, since it sets the configuration, the DB and the button map, and
 * InitializeComponent supplies the descriptor and grid.
 */
using Sirenix.OdinInspector;
using UnityEngine.EventSystems;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine.UI;
using System.Collections.Generic;
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.HUD
{
	/// <summary>
	/// Configuration IHUD Component.
	/// It receives the Product configuration structure from the inject. 
	/// Using this configuration the component creates the scollable grid within the panel.
	/// </summary>
	public class HCOM_Configuration : AbstractParametersHComponent
	{

		/// <summary>
		/// Makes a repeated injection keep the first configuration and skip requesting the atlas
		/// again.
		/// </summary>
		private bool initialized = false;
		private IConfiguration _configuration;
		private Dictionary<string, HWidget> menuButtons;

		private HDES_Configuration configurationDescriptor;

		/// <summary>
		/// Set by the return value of GetSpriteAtlas and again by HandleOnAtlasReady; while it is
		/// null, ShowComponent skips sprite styling.
		/// </summary>
		private UnityEngine.U2D.SpriteAtlas atlas;

        UnityEngine.UI.ScrollRect _cachedUIDragScrollView;

		public override string ComponentID {
			get {
				// Uses the runtime type name, so each subclass gets its own ID.
				return GetType().ToString ();
			}
		}

		void Awake ()
		{
			// May be null when this object has no ScrollRect.
			_cachedUIDragScrollView = GetComponent<UnityEngine.UI.ScrollRect> ();		
		}

		[Inject]
		void Initialize (IConfiguration configuration)
		{
			if (!initialized) {
				initialized = true;
				_configuration = configuration;
				_configDB = _configuration.ConfigurationParametersDB;
				menuButtons = new Dictionary<string, HWidget> ();
				atlas = this._guiService.GetSpriteAtlas ("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
			}
		}

		void HandleOnAtlasReady (UnityEngine.Object commonAtlas)
		{
			atlas = (UnityEngine.U2D.SpriteAtlas)commonAtlas;
		}

		/// <summary>
		/// Sets the descriptor that represent the panel.
		/// </summary>
		/// <param name="screen">Screen.</param>
		/// <param name="descriptor">Descriptor.</param>
		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent (screen, descriptor);
			// The cast throws if a descriptor of another type is passed.
			configurationDescriptor = (HDES_Configuration)descriptor;
			MenuGrid = configurationDescriptor.GridGameObject;
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
		}

		/// <summary>
		/// Shows a component 
		/// </summary>
		/// <param name="screenData">Screen data.</param>
		public override void ShowComponent (object screenData)
		{
			try {
                
				// Array order sets both the widget order and the navigation order.
				string[] paramList = _configuration.ProductModel.ConfigurationParams;
				HWidget menuOptionComponent = null; 
				//This will be the first widget created. It is linked to the cancel button
				//and receives the initial selection.
				HWidget first_WidgetCreated = null;
				Button first_widget_button = null;
				Button last_widget_button = null;
				// Clears the map so the Add below does not clash with keys from an earlier show.
				menuButtons.Clear ();

				if (paramList != null) {
                    for (int i = 0; i < paramList.Length; i++) {						                        
						ConfigurationParam _param = this._configDB.GetParamByID (paramList [i]);
						// The element is looked up by the parameter's full type name, so each
						// parameter class gets its own widget type.
						HWidget widget = this._guiService.CreateHUDElement (_param.GetType ().ToString (), MenuGrid.gameObject);
						widget.ParentComponent = this;

						//Set the sprite style for first and last widged inside the layoutgroup
						if (first_widget_button == null)
							first_widget_button = widget.GetComponent<Button> ();

						// Navigation is a struct, so editing it after assigning it to Cancel
						// leaves Cancel's copy alone. Cancel goes down to the first widget and
						// keeps its own up target; the widget goes up to Cancel, with no down
						// target for now.
						if (first_WidgetCreated == null) {
							first_WidgetCreated = widget;

							Navigation navigation = new Navigation ();
							navigation.mode = Navigation.Mode.Explicit;
							navigation.selectOnDown = widget.GetComponent<Button> ();
							navigation.selectOnUp = configurationDescriptor.CancelButton.navigation.selectOnUp;
							configurationDescriptor.CancelButton.navigation = navigation;

							navigation.selectOnDown = null;
							navigation.selectOnUp = configurationDescriptor.CancelButton;
							widget.GetComponent<Button>().navigation = navigation;
							widget.KeyNavegation = navigation;

						} else {
							// Points the previous widget down to this one, keeping its up target,
							// and points this widget up to the previous one. Example with A, B, C:
							// Cancel↓A, A↑Cancel↓B, B↑A↓C, C↑B↓Accept, Accept↑C.
							Navigation navigation = new Navigation ();
							navigation.mode = Navigation.Mode.Explicit;
							navigation.selectOnDown = widget.GetComponent<Button> ();
							navigation.selectOnUp = menuOptionComponent.GetComponent<Button> ().navigation.selectOnUp;
							menuOptionComponent.GetComponent<Button> ().navigation = navigation;
							menuOptionComponent.KeyNavegation = navigation;

							navigation.selectOnDown = null;
							navigation.selectOnUp = menuOptionComponent.GetComponent<Button> ();
							widget.GetComponent<Button> ().navigation = navigation;
							widget.KeyNavegation = navigation;
						}

						widget.ApplyData (_param);
						last_widget_button = widget.GetComponent<Button> ();
						menuOptionComponent = widget;

						//SET SCROLL ROW
                        if (_cachedUIDragScrollView != null){
                            UnityEngine.UI.ScrollRect _cachedUIDragScrollViewWidget = widget.UIDragScrollViewComponent;
                            if (_cachedUIDragScrollViewWidget != null)                        
								_cachedUIDragScrollViewWidget = _cachedUIDragScrollView;
						}						
						// A repeated key makes Dictionary.Add throw ArgumentException, which the
						// catch below does not handle.
						menuButtons.Add (_param.key, widget);
					}
				}

				// Runs only if at least one widget was built; with none, the Cancel and Accept
				// navigation stays as it was.
				if (menuOptionComponent != null) {
					//END NAVIGATION CONFIGURATION
					Navigation navigation = new Navigation ();
					navigation.mode = Navigation.Mode.Explicit;
					navigation.selectOnDown = configurationDescriptor.AcceptButton;
					navigation.selectOnUp = menuOptionComponent.GetComponent<Button> ().navigation.selectOnUp;
					menuOptionComponent.GetComponent<Button> ().navigation = navigation;
					menuOptionComponent.KeyNavegation = navigation;

					// Accept keeps its own down target and goes up to the last widget.
					navigation.selectOnDown = configurationDescriptor.AcceptButton.navigation.selectOnDown;
					navigation.selectOnUp = menuOptionComponent.GetComponent<Button> ();
					configurationDescriptor.AcceptButton.navigation = navigation;
				}

				//SPRITE PART OF FIRST AND LAST ITEMS IN GRID TO CHANGE
				if (first_widget_button != null && atlas != null) {
					Button btn = first_widget_button.GetComponent<Button> ();
					// A single parameter gets the ALONE style; with more, the first button gets
					// FIRST and the last gets LAST.
					if (paramList.Length > 1) {
						HSelectionButton.ChangeSprite (btn, BUTTON_POSITION_SPRITE.FIRST, atlas);
					} else {
						//ONLY ONE ITEM IN GRID
						HSelectionButton.ChangeSprite (btn, BUTTON_POSITION_SPRITE.ALONE, atlas);
					}
				}

				if (last_widget_button != null && atlas != null) {
					Button btn = last_widget_button.GetComponent<Button> ();
					// With one widget the first and last buttons are the same, and this check
					// keeps LAST from replacing ALONE.
					if (last_widget_button != first_widget_button)
						HSelectionButton.ChangeSprite (btn, BUTTON_POSITION_SPRITE.LAST, atlas);
				}

				// Runs layout again now that the widgets are in the grid.
				MenuGrid.SetLayoutHorizontal();
                MenuGrid.SetLayoutVertical();
				// With no parameters the selection falls back to Accept.
				if (first_WidgetCreated != null)
					EventSystem.current.SetSelectedGameObject (first_WidgetCreated.gameObject);
				else
					EventSystem.current.SetSelectedGameObject (configurationDescriptor.AcceptButton.gameObject);
                
				// Reached only on success; the catch path selects Accept without calling the base
				// method.
				base.ShowComponent ();
			} catch (System.Collections.Generic.KeyNotFoundException e) {
                logger.LogError (((typeof(TellaDor.Configuration.IConfiguration))).ToString (), "Product without label for configuration parameters. " + e);                
				EventSystem.current.SetSelectedGameObject (configurationDescriptor.AcceptButton.gameObject);
			}
		}
	}
}
