/*
 * Drives a login menu with a login button, an optional configuration button and an update button
 * that appears when an update is pending. After setup, two endless coroutines poll user-scope
 * environment variables: one copies an updater status string into a text field, the other watches
 * for a newer version or a restart request. When a version is reported, the update button and a
 * flashing warning title appear and navigation is rewired to include them; when it is cleared, the
 * menu is reset to its initial layout. Injection must run before InitializeComponent, since setup
 * reads the configuration.
 */
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{

    public class HCOM_LoginMenu : AbstractHComponent
	{

        private const string LOG_TAG = "HCOM_LoginMenu";

        private HDES_LoginMenu loginMenuDescriptor;

        private IConfiguration _configuration;
        
        /// <summary>
        /// animRoutine holds the running flashing-alert coroutine so HideAlert can stop it.
        /// </summary>
        protected System.Collections.IEnumerator animRoutine;
        protected System.Collections.IEnumerator hideRoutine;
        protected System.Collections.IEnumerator generalRoutine;
        protected System.Collections.IEnumerator stateInfoRoutine;

        private string lastVersionID;
        /// <summary>
        /// Set when the flashing alert starts and cleared only by InitializationGUIComponentes, so
        /// CheckForUpdate never starts a second alert while one runs.
        /// </summary>
        bool animRoutineRunning;

        private SpriteAtlas atlas;

        [Inject]
        private void OnInject(IConfiguration configuration) 
        {
            _configuration = configuration;
            // The atlas may still be null after this call; HandleOnAtlasReady replaces it, and the
            // ALONE sprite is applied only on setup passes made after that.
            atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
        }
        
        private void HandleOnAtlasReady(Object commonAtlas){
            atlas = (SpriteAtlas)commonAtlas;
        }
	
	
	    /// <summary>
		/// Shows the component.
		/// </summary>
		/// <param name="screenData">Screen data.</param>
		public override void ShowComponent (object screenData)
		{
		}

		/// <summary>
		/// Initializes the component.
		/// </summary>
		/// <param name="screen">Screen.</param>
		/// <param name="descriptor">Descriptor.</param>
		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent (screen, descriptor);
			loginMenuDescriptor = (HDES_LoginMenu)descriptor;

            // Runs before the coroutines start, so the update button is hidden and navigation set
            // before the first poll can show the alert.
            InitializationGUIComponentes();

            // CheckForUpdate polls every 10 seconds and ReloadStateInfo every 4; both loop forever
            // and end only when stopped or when this object is disabled or destroyed.
            generalRoutine = CheckForUpdate(10); 
            StartCoroutine(generalRoutine);

            stateInfoRoutine = ReloadStateInfo(4f);
            StartCoroutine(stateInfoRoutine);
        }

        private void ShowUpdateQuestionPopup() {
        }

        private void InitializationGUIComponentes() {
            animRoutineRunning = false;

            // The update button starts hidden and disabled; only DisplayFlashingAlert turns it
            // back on.
            loginMenuDescriptor.updateButton.interactable = false;
            loginMenuDescriptor.updateButton.gameObject.SetActive(false);

            Navigation navigation = new Navigation();
            navigation.mode = Navigation.Mode.Explicit;

            // With configuration parameters, login and configuration point to each other in both
            // directions, so up or down toggles between them.
            if (ObjectUtil.IsNotNull(_configuration.ProductModel.ConfigurationParams) && _configuration.ProductModel.ConfigurationParams.Length > 0)
            {
                navigation.selectOnDown = loginMenuDescriptor.configurationButton.GetComponent<Button>();
                navigation.selectOnUp = loginMenuDescriptor.configurationButton.GetComponent<Button>();
                loginMenuDescriptor.loginButton.navigation = navigation;

                navigation.selectOnDown = loginMenuDescriptor.loginButton.GetComponent<Button>();
                navigation.selectOnUp = loginMenuDescriptor.loginButton.GetComponent<Button>();
                loginMenuDescriptor.configurationButton.navigation = navigation;

                loginMenuDescriptor.configurationButton.gameObject.SetActive(true);
                loginMenuDescriptor.configurationButton.interactable = true;
            }
            else
            {
                // Without them, login points to itself both ways so focus stays put, and it takes
                // the ALONE sprite if the atlas has arrived.
                navigation.selectOnDown = loginMenuDescriptor.loginButton.GetComponent<Button>();
                navigation.selectOnUp = loginMenuDescriptor.loginButton.GetComponent<Button>();
                loginMenuDescriptor.loginButton.navigation = navigation;
                if (atlas != null)
                    HSelectionButton.ChangeSprite(loginMenuDescriptor.loginButton.GetComponent<Button>(), BUTTON_POSITION_SPRITE.ALONE, atlas);


                loginMenuDescriptor.configurationButton.gameObject.SetActive(false);
                loginMenuDescriptor.configurationButton.interactable = false;
            }

            // Zero duration hides the warning title at once.
            loginMenuDescriptor.warningTitle.CrossFadeAlpha(0f, 0f, true);

            // Because HideAlert also calls this method, focus returns to login whenever the alert
            // is removed.
            EventSystem.current.SetSelectedGameObject(loginMenuDescriptor.loginButton.gameObject);
        }

        private System.Collections.IEnumerator ReloadStateInfo(float timeInterval)
        {
            while (true)
            {
                // The yield sits outside the try because C# forbids yield return inside a try
                // block that has a catch clause; a failed read is logged and polling continues.
                try {
                    loginMenuDescriptor.statusInfoDownload.text = System.Environment.GetEnvironmentVariable("UpdaterState", System.EnvironmentVariableTarget.User);
                } catch {
                    logger.LogError(LOG_TAG, "Environment.GetEnvironmentVariable(UpdaterState, EnvironmentVariableTarget.User)");
                }
                
                yield return new WaitForSeconds(timeInterval);
            }
        }

        private System.Collections.IEnumerator CheckForUpdate(float timeInterval) {
            while (true) {
                try {
                    lastVersionID = System.Environment.GetEnvironmentVariable("latestVersion", System.EnvironmentVariableTarget.User);

                    // The comparison with bool.TrueString is case-sensitive, so a value such as
                    // "true" does not trigger the quit. Application.Quit is ignored in the Unity
                    // editor.
                    if (bool.TrueString.Equals(System.Environment.GetEnvironmentVariable("restartWhenReady", System.EnvironmentVariableTarget.User))) {
                        // Stored at user scope, so the value outlives this process after it quits.
                        System.Environment.SetEnvironmentVariable("UserAuthorization", bool.TrueString, System.EnvironmentVariableTarget.User);
                        Application.Quit();
                    }

                    // Any value other than null or the literal "empty" counts as a pending
                    // version; the flag keeps later polls from starting a second alert.
                    if (lastVersionID != null && !lastVersionID.Equals("empty")) {
                        if (!animRoutineRunning){
                            animRoutine = DisplayFlashingAlert(0.5f); 
                            StartCoroutine(animRoutine);
                        }
                    } else {
                        // Once the variable is unset or "empty" again, a running alert is stopped
                        // and the menu reset.
                        if (animRoutineRunning)
                        {
                            HideAlert();
                        }
                    }
                } catch {
                    logger.LogError(LOG_TAG, "Error in get/set from Environment variables");
                }
                yield return new WaitForSeconds(timeInterval);
            }
        }

        private System.Collections.IEnumerator DisplayFlashingAlert(float timeInterval) {
 
            // StartCoroutine runs this first step at once, so the flag is already set when
            // CheckForUpdate makes its next poll.
            animRoutineRunning = true;
            loginMenuDescriptor.updateButton.interactable = true;
            loginMenuDescriptor.updateButton.gameObject.SetActive(true);

            Navigation navigation = new Navigation();
            navigation.mode = Navigation.Mode.Explicit;

            // With configuration, the three buttons form a cycle: login down to configuration,
            // configuration down to update, update down to login, and up runs the opposite way.
            if (ObjectUtil.IsNotNull(_configuration.ProductModel.ConfigurationParams) && _configuration.ProductModel.ConfigurationParams.Length > 0)
            {
                navigation.selectOnDown = loginMenuDescriptor.configurationButton.GetComponent<Button>();
                navigation.selectOnUp = loginMenuDescriptor.updateButton.GetComponent<Button>();
                loginMenuDescriptor.loginButton.navigation = navigation;

                navigation.selectOnDown = loginMenuDescriptor.updateButton.GetComponent<Button>();
                navigation.selectOnUp = loginMenuDescriptor.loginButton.GetComponent<Button>();
                loginMenuDescriptor.configurationButton.navigation = navigation;

                navigation.selectOnDown = loginMenuDescriptor.loginButton.GetComponent<Button>();
                navigation.selectOnUp = loginMenuDescriptor.configurationButton.GetComponent<Button>();
                loginMenuDescriptor.updateButton.navigation = navigation;
            }
            else
            {
                // Without configuration, login and update point to each other in both directions.
                navigation.selectOnDown = loginMenuDescriptor.updateButton.GetComponent<Button>();
                navigation.selectOnUp = loginMenuDescriptor.updateButton.GetComponent<Button>();
                loginMenuDescriptor.loginButton.navigation = navigation;

                navigation.selectOnDown = loginMenuDescriptor.loginButton.GetComponent<Button>();
                navigation.selectOnUp = loginMenuDescriptor.loginButton.GetComponent<Button>();
                loginMenuDescriptor.updateButton.navigation = navigation;
            }

            

            float alpha = 1.0f; 
 
            EventSystem.current.SetSelectedGameObject(loginMenuDescriptor.loginButton.gameObject);

 
            // Toggles the title between visible and hidden every timeInterval; at 0.5 seconds the
            // alpha goes 1, 0, 1, 0 and so on, one full blink per second, until HideAlert stops
            // it.
            while (true) {
                loginMenuDescriptor.warningTitle.CrossFadeAlpha(alpha, 0f, true);
                yield return new WaitForSeconds(timeInterval);
                alpha = (alpha == 1f) ? 0f : 1f;
            }
        }

        private void HideAlert() {
            // Stopping leaves the title at its last alpha, so the setup call that follows hides it
            // again, hides the update button, clears animRoutineRunning and restores navigation.
            if (animRoutine != null) StopCoroutine(animRoutine);
            InitializationGUIComponentes();
        }
	}
}
