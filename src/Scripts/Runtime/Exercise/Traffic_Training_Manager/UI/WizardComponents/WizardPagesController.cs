/*
 * Drives a multi-page wizard in which Previous and Next step an index through the Pages array,
 * enabling one page at a time and refreshing the banner title, button states and summary panel.
 * Advance asks the current page to validate before moving forward and raises OnValidationError
 * with the page's message when it refuses. Awake wires the buttons and hides them, and Activate
 * must run afterwards to show them and pick the current page, because both navigation paths use
 * that page. A save-success event from the injected editor service briefly swaps the Save button's
 * image as feedback.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System;
using TellaDor.Services.SceneController;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.Exercise;
using UnityEngine;
using Zenject;
using TMPro;

namespace TrainingManager.UI
{

	public class WizardPagesController : MonoBehaviour
	{
		/// <summary>
		/// The previous button.
		/// </summary>
		[FormerlySerializedAs("previous")]
		public Button PreviousButton;

		/// <summary>
		/// The next button.
		/// </summary>
		[FormerlySerializedAs("next")]
		public Button NextButton;

		/// <summary>
		/// The save button.
		/// </summary>
		public Button SaveButton;

		/// <summary>
		/// The save button normal sprite.
		/// </summary>
		private Sprite saveButtonNormalSprite;
            

		/// <summary>
		/// The open editor button.
		/// </summary>
		public Button OpenEditorButton;

		/// <summary>
		/// The pages.
		/// </summary>
		[FormerlySerializedAs("pages")]
		public WizardPage[] Pages;

		/// <summary>
		/// The on validation error.
		/// </summary>
		[SerializeField]
		[FormerlySerializedAs("validationErrorEvent")]
		public ValidationError OnValidationError;

		/// <summary>
		/// The on awake.
		/// </summary>
		[SerializeField]
		[FormerlySerializedAs("awakeEvent")]
		public AwakeEvent OnAwake;
		/// <summary>
		/// ShowSummary shows this panel only from the third page (index 2) onward.
		/// </summary>
		public GameObject SummaryPanel;

		/// <summary>
		/// The cursor texture.
		/// </summary>
		[SerializeField]
		private Texture2D cursorTexture = null;
        // Cursor hot spot
        [SerializeField]
        private Vector2 cursorHotspot = new Vector2(7, 7);


		/// <summary>
		/// The title of the current page.
		/// </summary>
		[SerializeField]
		[Header("Banner")]
		private TextMeshProUGUI pageTitle;

		/// <summary>
		/// The close popup.
		/// </summary>
		[SerializeField]
		[Header("Close Popup")]
		private InfoPopupController closePopup;

		/// <summary>
		/// The index of the current page.
		/// </summary>
		private int _currentPageIndex = 0;

		/// <summary>
		/// The current page.
		/// </summary>
		private WizardPage _currentWizardPage;

		private TrainingManagerEditorGlobalService _tmGlobal;

		[Inject]
		void Initialize(ITrainingManagerEditorGlobalService _trainingManagerGlobalService)
		{
			// Stored as the concrete service type because its Localization and
			// OnSaveExerciseTemplateSuccess members are used here.
			_tmGlobal = _trainingManagerGlobalService as TrainingManagerEditorGlobalService;
		}

		/// <summary>
		/// Activate this Wizard.
		/// </summary>
		public void Activate()
		{
			PreviousButton.gameObject.SetActive(true);
			NextButton.gameObject.SetActive(true);
			SaveButton.gameObject.SetActive(true);
			// With 4 pages at index 0, Next is interactable (1 < 4) and Previous is not (0 > 0 is
			// false).
			NextButton.interactable = _currentPageIndex + 1 < Pages.Length;
			PreviousButton.interactable = _currentPageIndex > 0;
			// Activate does not enable the page itself; it only changes the buttons, the current
			// page reference and the title.
			_currentWizardPage = Pages[_currentPageIndex];

			// Set the title
			pageTitle.text = GetPageTitle();

		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake()
		{
			UnityEngine.Assertions.Assert.IsNotNull(PreviousButton, "PreviousButton != null");
			UnityEngine.Assertions.Assert.IsNotNull(NextButton, "NextButton != null");
			UnityEngine.Assertions.Assert.IsNotNull(SaveButton, "SaveButton != null");
			UnityEngine.Assertions.Assert.IsNotNull(Pages, "Pages != null");

			this.PreviousButton.onClick.AddListener(HandlePreviousButtonOnClick);
			this.NextButton.onClick.AddListener(HandleNextButtonOnClick);
			PreviousButton.gameObject.SetActive(false);
			NextButton.gameObject.SetActive(false);
			SaveButton.gameObject.SetActive(false);
			// Kept so ShowSaveFeedback can restore this image after showing the disabled sprite.
			saveButtonNormalSprite = SaveButton.image.sprite;

			// Subscribed here and removed in OnDestroy, so the service does not keep calling a
			// destroyed controller.
			_tmGlobal.OnSaveExerciseTemplateSuccess += HandleOnSave;


			if (this.OnAwake != null)
				this.OnAwake.Invoke();


		}

		private void OnDestroy()
		{
			_tmGlobal.OnSaveExerciseTemplateSuccess -= HandleOnSave;
		}

		/// <summary>
		/// Advance this instance.
		/// </summary>
		public void Advance()
		{
            
			// On the last page this does nothing, so neither validation nor the error event runs.
			if (_currentPageIndex + 1 < this.Pages.Length)
			{

				string validationError;
				if (!_currentWizardPage.Validate(out validationError))
				{
					if (this.OnValidationError != null)
						this.OnValidationError.Invoke(validationError);
					return;
				}
				if ((UnityEngine.Object)_currentWizardPage != (UnityEngine.Object)null)
					_currentWizardPage.Enabled = false;
				// Pre-increment moves the index before indexing, so the following page becomes
				// current.
				this._currentWizardPage = Pages[++_currentPageIndex];
                

                
				_currentWizardPage.Enabled = true;

				// Set the page title
				pageTitle.text = GetPageTitle();

				
				CheckAvailability();
				ShowSummary();

				// Sets the cursor to the configured texture and hot spot each time a page is
				// advanced.
				Cursor.SetCursor(cursorTexture, cursorHotspot, CursorMode.Auto);
			}
		}

		private void HandleNextButtonOnClick()
        {
			// Pages carrying a GlobalExerciseParamsController must also pass their required-field
			// check before Advance runs, on top of the Validate call inside Advance.
			GlobalExerciseParamsController globalParams = _currentWizardPage.GetComponent<GlobalExerciseParamsController>();
			if (ObjectUtil.IsNotNull(globalParams))
            {
				if (globalParams.CheckRequiredFields()) Advance();
            } else Advance();
				
        }

		private void HandlePreviousButtonOnClick()
		{
			if (_currentPageIndex >= 0)
			{
				if ((UnityEngine.Object)_currentWizardPage != (UnityEngine.Object)null)
					_currentWizardPage.Enabled = false;
				// Pre-decrement steps the index back one page before reading Pages.
				this._currentWizardPage = Pages[--_currentPageIndex];
				_currentWizardPage.Enabled = true;

				// Set the page title
				pageTitle.text = GetPageTitle();				

				CheckAvailability();
				ShowSummary();
			}
		}

		private void CheckAvailability()
		{
			NextButton.interactable = _currentPageIndex + 1 < Pages.Length;
			// On the last page Next is both disabled and hidden, while Previous stays visible and
			// is only made non-interactable on the first page.
			NextButton.gameObject.SetActive(NextButton.interactable);
			PreviousButton.interactable = _currentPageIndex > 0;
		}

		private void ShowSummary()
        {
			SummaryPanel.SetActive((_currentPageIndex >1));
        }

		public void ShowClosePopup()
		{
			closePopup.ShowPopup();
		}


		public void Quit()
		{
			Application.Quit();
		}

		private string GetPageTitle()
        {
			// The first page shows no banner title.
			if (_currentPageIndex == 0) return "";
			string greeting = _tmGlobal.Localization.Get("locution_0998");
			// The first page is left out of the count, so with 5 pages at index 2 the title is the
			// localized text of the fixed key, then " 2/4: ", then the page's localized title.
			string page = " " + _currentPageIndex.ToString() + "/"
					   + (Pages.Length - 1).ToString() + ": ";
			string currentLocalizedTitle = _tmGlobal.Localization.Get(_currentWizardPage.Title);
			return greeting + page + currentLocalizedTitle;
		}

		private void HandleOnSave()
		{
			// Starts two seconds of feedback; starting a coroutine requires this object to be
			// active.
			StartCoroutine(ShowSaveFeedback(2f));
		}

		private System.Collections.IEnumerator ShowSaveFeedback(float waitTime)
		{
			// Shows the disabled sprite from the button's sprite state, then after the wait
			// restores the sprite saved in Awake.
			SaveButton.image.sprite = SaveButton.spriteState.disabledSprite;
			yield return new WaitForSeconds(waitTime);
			SaveButton.image.sprite = saveButtonNormalSprite;
		}


	}

	/// <summary>
	/// Validation error.
	/// </summary>
	[System.Serializable]
	public class ValidationError : UnityEvent<string> { }

	/// <summary>
	/// Awake event.
	/// </summary>
	[System.Serializable]
	public class AwakeEvent : UnityEvent { }
}
