/*
 * Drives the Training Manager editor's dialogs and file pickers. OpenFileList opens a native file
 * panel for an exercise, an image or a video. It then hands the chosen file to the injected editor
 * global service and updates the wizard or the preview panel. The goal and locution dialogs are
 * shown and hidden by toggling their GameObjects, and closing a dialog clears its input fields.
 * StoreGoal writes through the same service and then calls back into the goals controller, which
 * registers itself through SetGoalsController during its own injection.
 */
using System.Collections;
using System.IO;
using TrainingManager.UI;
using UIWidgets;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;
using TellaDor.Configuration;
using TMPro;
using SFB; 
using TellaDor.Services;
using TellaDor.Services.TrainingManager;

namespace TrainingManager
{
	public class TMDialogManager : MonoBehaviour
	{
		public WizardPagesController WizardPagesController;
        public GlobalExerciseParamsController GlobalExerciseParams;
	
		TMGoalsComponentController _goalsController;

		/// <summary>
		/// Must be called before StoreGoal runs, since StoreGoal calls Refresh on this controller.
		/// </summary>
		public void SetGoalsController(TMGoalsComponentController gc)
		{
			_goalsController = gc;
		}

		[Header("Goal Dialog")]
		public GameObject GoalsDialogInstance;
		public TMP_InputField GoalText;
		public TMP_InputField GoalAlias;
		public TMP_InputField GoalCount;

		[Header("Locution Dialog")]
		public GameObject LocutionsDialogInstance;
		public TMP_InputField LocutionText;
		public TMP_InputField LocutionAlias;

		FileListView				_fileListView;

		[Inject]
		TellaDor.Configuration.IConfiguration        _configuration;
		[Inject]
		ITrainingManagerEditorGlobalService     _trainingManagerGlobalService;
		TrainingManagerEditorGlobalService          _tmGlobal;

		/// <summary>
		/// Fails early when either dialog root is not assigned in the inspector, rather than on
		/// first open.
		/// </summary>
		void Awake()
        {
            Assert.IsNotNull(GoalsDialogInstance);
            Assert.IsNotNull(LocutionsDialogInstance);
        }

		/// <summary>
		/// Keeps the concrete type as well, because template loading and resource copying are
		/// called through it; if the injected service is another implementation, _tmGlobal stays
		/// null.
		/// </summary>
		[Inject]
		void Construct(ITrainingManagerEditorGlobalService tmGlobalService)
		{
			_trainingManagerGlobalService = tmGlobalService;
			_tmGlobal = _trainingManagerGlobalService as TrainingManagerEditorGlobalService;
		}
		void SelectVideoFile()
		{
			
		}

		// Open file with filter
		string SelectFile(string title, string directory, ExtensionFilter[] extensions)
		{
			// Single-selection panel; a cancelled dialog gives null or an empty array, which
			// becomes string.Empty, the value the callers test for.
			string[] path = StandaloneFileBrowser.OpenFilePanel(title, directory, extensions, false);
			if (path != null && path.Length != 0) return path[0];
			return string.Empty;
		}

        /// <summary>
        /// mediaType 0 picks a .tm exercise, 1 an image and 2 a video; any other value does
        /// nothing.
        /// </summary>
        public void OpenFileList(int mediaType)
        {
            switch (mediaType)
            {
                case 0:			//exercise
                    var extMe = new[]
                    {
                        new ExtensionFilter("TrainingManager Files", "tm"),
                    };
					string path = SelectFile("Open Exercise", TrainingManagerEditorGlobalService.SystemExercisePath(), extMe);
					if (path != string.Empty)
					{
						// The wizard is only activated and advanced after a file was chosen and
						// its template loaded; cancelling leaves the wizard untouched.
						_tmGlobal.LoadExerciseTemplate(path);
						WizardPagesController.Activate();
						WizardPagesController.Advance();
					}
					break;
                case 1:			//image
                    var extImg = new[]
                    {
                        new ExtensionFilter("Image Files", "png","jpg","bmp"),
                    
                    };
                    
                    string imagePath = SelectFile("Select Image", "", extImg);

					if (imagePath != string.Empty){
                        // The picked file is copied as a resource and then previewed from its
                        // original path, not from the copy.
                        _tmGlobal.CopyResource(imagePath, ResourceType.Image, true);
                        StartCoroutine(LoadSprite(imagePath));
                   }
                   break;
                case 2:			//video
					var extVid = new[]			        
					{
						new ExtensionFilter("Video Files", "asf", "avi", "dv", "m4v", "mov", "mp4", "mpg", "mpeg", "ogv", "vp8", "webm", "wmv"),
					
                    };
					string videoPath = SelectFile("Select Video", "", extVid);
					if (videoPath != string.Empty)
					{	
						_tmGlobal.CopyResource(videoPath, ResourceType.Video, true);
						GlobalExerciseParams.ShowLoadedVideoInfo(videoPath);

					}
					break;
			}
		}
      
		bool _isVideotutorial;

		bool _isAvatar;

		public void OpenGoalDialog()
		{
			GoalsDialogInstance.SetActive(true);
		}
		public void OpenLocutionDialog()
		{
			LocutionsDialogInstance.SetActive(true);
		}
		/// <summary>
		/// Clearing the fields here means the next OpenGoalDialog starts with empty inputs.
		/// </summary>
		public void CloseGoalsDialog()
		{
			GoalsDialogInstance.SetActive(false);
			GoalAlias.text = "";
			GoalText.text = "";
			GoalCount.text = "";

		}
		public void CloseLocutionsDialog()
		{
			LocutionsDialogInstance.SetActive(false);
			LocutionText.text = "";
			LocutionAlias.text = "";
		}
		public IEnumerator LoadSprite(string absoluteImagePath)
        {
            string finalPath = "file://" + absoluteImagePath;
            WWW www = new WWW(finalPath);
            yield return www;
            GlobalExerciseParams.PreviewImage.sprite =
                Sprite.Create(www.texture, new Rect(0.0f, 0.0f, www.texture.width, www.texture.height),
                new Vector2(0.5f, 0.5f));
            GlobalExerciseParams.PreviewImage.gameObject.SetActive(true);
            GlobalExerciseParams.PreviewImagePlaceholder.SetActive(false);
        }
		/// <summary>
		/// Keeps only the values, in input order, and drops the keys.
		/// </summary>
		System.Collections.Generic.List<string> ConvertItems(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> items)
		{
			var result = new System.Collections.Generic.List<string>();
			foreach (var item in items)
			{
				result.Add(item.Value);
			}
			return result;
		}
		public void IsAvatar(bool isAvatar)
		{
			_isAvatar = isAvatar;
		}
		public void IsVideotutorial(bool isVideotutorial)
		{
			_isVideotutorial = isVideotutorial;
		}
		public void StoreLocution()
		{
			// Stores the locution text with the flag false; StoreGoal makes the same call with
			// true for goal text.
			var text = _tmGlobal.AddOrModifyExerciseLocution(LocutionAlias.text, LocutionText.text, false);
		}
		/// <summary>
		/// A count that does not parse as an integer, such as "" or "two", stops here: nothing is
		/// stored and the dialog stays open. Otherwise the text is stored, the alias and count are
		/// registered with TMGoalsManager, and the goals table is rebuilt.
		/// </summary>
		public void StoreGoal()
		{
			int count;
			if (!int.TryParse(GoalCount.text, out count)) return;
			var text = _tmGlobal.AddOrModifyExerciseLocution(GoalAlias.text, GoalText.text, true);
			var goal = _tmGlobal.TMGoalsManager.AddOrModify(GoalAlias.text, count);
			
			_goalsController.Refresh();

		}
	}
}
