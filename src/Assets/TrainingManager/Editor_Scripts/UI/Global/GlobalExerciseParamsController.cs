/*
 * Lets the user edit an exercise's global parameters: title, description, time limit, preview
 * image and main video. The injected editor service drives it through events. A new exercise
 * clears every field. A loaded template fills the fields from its locutions or from localized
 * defaults, then reloads the video and image from the paths the service reports. A video save
 * copies the file while the video icon shows a loading state. The Set and Delete actions write
 * edits back to the service, and CheckRequiredFields blocks on an empty title or description by
 * showing a popup.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using TrainingManager.Utils;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class GlobalExerciseParamsController : MonoBehaviour
    {
        [Header("Title")]
        public TMP_InputField TitleInputField;
        public TextMeshProUGUI TitleVariableText;

        /// <summary>
        /// Localization key shown in the title field when a loaded exercise has an empty Title.
        /// </summary>
        public string DefaultTitleText = "Locution_1187";
        /// <summary>
        /// Alias under which SetTitle stores the title text as a locution; Awake also shows it in
        /// TitleVariableText.
        /// </summary>
        public string TitleInternVariable = "main_title";

        /// <summary>
        /// Applied to the input field only in Awake, so changing it later has no effect on the
        /// field.
        /// </summary>
        public int TitleCharLimit = 50;

        [Header("Description")]
        public TMP_InputField DescriptionInputField;
        public TextMeshProUGUI DescriptionVariableText;

        public string DefaultDescriptionText = "Locution_1189";
        public string DescriptionInternVariable = "main_desc";
        public int DescriptionCharLimit = 600;

        [Header("Time Limit")]
        public TimerController Timer;

        [Header("Profile Image")]
        public Image PreviewImage;
        public GameObject PreviewImagePlaceholder;

        [Header("Main Video")]
        public Button AddVideoButton;
        public Button DeleteVideoButton;
        public Image LoadingVideoImage;
        public TextMeshProUGUI VideoPathText;
        public TextMeshProUGUI VideoSizeText;
        public TextMeshProUGUI VideoVariable;

        public string DefaultVideoText = "Locution_1192";
        /// <summary>
        /// Set true by HandleOnSaveVideoAsync and false when CopyVideoAsync finishes;
        /// ShowLoadingIcon keeps spinning while it is true.
        /// </summary>
        bool _videoLoading = false;

        [Header("Required Fields Popup")]
        [SerializeField] private InfoPopupController popupController;
        /// <summary>
        /// Localization key for the popup title; popupSubtitle is the key for the text placed
        /// before the list of missing fields.
        /// </summary>
        [SerializeField] private string popupTitle = "hud_not_available_title";
        [SerializeField] private string popupSubtitle = "locution_1586";

        //Services
        ILocalizationService _localization;
        ITrainingManagerEditorGlobalService _itmGlobalService;
        /// <summary>
        /// The same instance as _itmGlobalService, cast to the concrete class and used for
        /// locutions, paths, resources and the OnSaveVideo event.
        /// </summary>
        TrainingManagerEditorGlobalService _tmGlobalService;

        //----------Methods-----------
        //Unity Lifecycle

        void Awake()
        {
            Assert.IsNotNull(TitleInputField);
            Assert.IsNotNull(DescriptionInputField);

            // Shows the alias each field is saved under next to the field.
            TitleVariableText.text = TitleInternVariable;
            TitleInputField.characterLimit = TitleCharLimit;

            DescriptionVariableText.text = DescriptionInternVariable;
            DescriptionInputField.characterLimit = DescriptionCharLimit;
        }

        [Inject]
        void Construct(ITrainingManagerEditorGlobalService tgc, ILocalizationService loc)
        {
            _localization = loc;
            _itmGlobalService = tgc; 
            // Every subscription made here is removed in OnDestroy, and the two lists must stay
            // paired.
            _itmGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
            _itmGlobalService.OnNewExercise += HandleOnNewExercise;
            _tmGlobalService = _itmGlobalService as TrainingManagerEditorGlobalService;
            _tmGlobalService.OnSaveVideo += HandleOnSaveVideoSync;
        }

        void OnDestroy()
        {
            _itmGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
            _itmGlobalService.OnNewExercise -= HandleOnNewExercise;
            _tmGlobalService.OnSaveVideo -= HandleOnSaveVideoSync;
        }

        //----------Init---------------
        private void HandleOnNewExercise()
        {
            // Unlike the template path, a new exercise gets truly empty fields rather than
            // localized defaults.
            TitleInputField.text = string.Empty;
            DescriptionInputField.text = string.Empty;
            PreviewImage.sprite = null;

            PreviewImage.gameObject.SetActive(false);
            PreviewImagePlaceholder.SetActive(true);            
            ClearVideoInfo();
            Timer.CheckToggle();
        }

        private void HandleOnLoadExerciseTemplateSuccess()
        {
            // Nothing is shown when the service has no exercise loaded.
            if (ObjectUtil.IsNull(_itmGlobalService.Exercise)) 
                return;
            // A non-empty Title is a locution key: its alias is written back to the service and
            // its text goes into the field. If GetLocution returns null, the field keeps whatever
            // it showed before.
            if (_itmGlobalService.Exercise.Title != string.Empty)
            {
                TMText aux = _tmGlobalService.GetLocution(_itmGlobalService.Exercise.Title);
                if (ObjectUtil.IsNotNull(aux))
                {
                    _tmGlobalService.Title = aux.Alias;
                    TitleInputField.text = aux.Text;
                }
            }
            else
            {
                TitleInputField.text = _localization.Get(DefaultTitleText);
            }
            if (_itmGlobalService.Exercise.Description != string.Empty)
            {
                TMText aux = _tmGlobalService.GetLocution(_itmGlobalService.Exercise.Description);
                if (ObjectUtil.IsNotNull(aux))
                {
                    _tmGlobalService.Description = aux.Alias;
                    DescriptionInputField.text = aux.Text;
                }
            }
            else
            {
                DescriptionInputField.text = _localization.Get(DefaultDescriptionText);
            }

            Timer.CheckToggle();
            // The video and image are rebuilt from service paths; each call first resets its own
            // widgets.
            LoadVideo();

            LoadImage();
        }

        //----------Actions---------------
        public void SetTitle()
        {
            // Saves the typed text as the locution under the fixed alias and then points the
            // service's Title at that alias.
            _tmGlobalService.AddOrModifyExerciseLocution(TitleInternVariable, TitleInputField.text, true);
            _tmGlobalService.Title = TitleInternVariable;
        }

        public void SetDescription()
        {
            _tmGlobalService.AddOrModifyExerciseLocution(DescriptionInternVariable, DescriptionInputField.text, true);
            _tmGlobalService.Description = DescriptionInternVariable;
        }

        public void LoadImage()
        {
            // Resets to the placeholder first, so a null image path leaves the placeholder
            // visible.
            PreviewImage.sprite = null;
            PreviewImage.gameObject.SetActive(false);
            PreviewImagePlaceholder.SetActive(true);
            string imagePath = _tmGlobalService.GetImagePath();
            if (imagePath != null)
            {
                // The 2x2 size is only initial; LoadImage replaces it with the decoded image's
                // dimensions, and the sprite uses the full texture with a centred pivot.
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(imagePath));
                PreviewImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                PreviewImage.gameObject.SetActive(true);
                PreviewImagePlaceholder.SetActive(false);
            }
        }

        //Validator
        public bool CheckRequiredFields()
        {
            // Only an exactly empty string counts as missing. With both fields empty the text
            // becomes "<subtitle> <title name>, <description name>.", the popup opens and false is
            // returned.
            List<string> fieldList = new List<string>();

            if (TitleInputField.text == string.Empty) fieldList.Add(_tmGlobalService.Localization.Get("Locution_1186"));
            if (DescriptionInputField.text == string.Empty) fieldList.Add(_tmGlobalService.Localization.Get("Locution_1188"));
            if (fieldList.Count > 0)
            {
                string warningText = _tmGlobalService.Localization.Get(popupSubtitle) + " ";

                for(int i = 0; i < fieldList.Count; i++)
                {
                    if (i == fieldList.Count - 1)
                        warningText += fieldList[i] + ".";
                    else
                        warningText += fieldList[i] + ", ";
                }
                ShowPopup(warningText);
                return false;
            }
            else
                return true;
        }

        private void ShowPopup(string warningText)
        {
            popupController.TitleText = _localization.Get(popupTitle);
            popupController.SubtitleText = _localization.Get(warningText);
            popupController.ShowPopup();
        }

        //Video Management
        private void SetAddVideoState(VideoIconState state)
        {
            // All three widgets are hidden first, so at most one is visible after the switch.
            AddVideoButton.gameObject.SetActive(false);
            DeleteVideoButton.gameObject.SetActive(false);
            LoadingVideoImage.gameObject.SetActive(false);
            switch (state)
            {
                case VideoIconState.Add:
                    AddVideoButton.gameObject.SetActive(true);
                    break;
                case VideoIconState.Delete:
                    DeleteVideoButton.gameObject.SetActive(true);
                    break;
                case VideoIconState.Loading:
                    LoadingVideoImage.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        public void ShowLoadedVideoInfo(string videoPath)
        {
            VideoPathText.text = videoPath;
            VideoPathText.color = new Color(0, 0, 0);
            FileInfo aux = new FileInfo(videoPath);
            // Integer division truncates: 1,500,000 bytes shows "1 MB", and any file under
            // 1,048,576 bytes shows "0 MB".
            VideoSizeText.text = (aux.Length / (1024 * 1024)).ToString() + " MB";
            VideoVariable.gameObject.SetActive(true);
            SetAddVideoState(VideoIconState.Delete);
        }

        private void LoadVideo()
        {
            // Clearing first means a null video path leaves the Add button shown.
            ClearVideoInfo();
            string videoPath = _tmGlobalService.GetVideoPath();
            if (videoPath != null)
                ShowLoadedVideoInfo(videoPath);
        }


        public void DeleteVideo()
        {
            ClearVideoInfo();
            // Resets the UI, then removes the main video resource from the service.
            _tmGlobalService.RemoveUniqueResource(UniqueResourceType.MAIN_VIDEO);
        }

        private void ClearVideoInfo()
        {
            SetAddVideoState(VideoIconState.Add);
            VideoPathText.text = _localization.Get(DefaultVideoText);
            VideoPathText.color = new Color(0, 0, 0);
            VideoSizeText.text = string.Empty;
            VideoVariable.gameObject.SetActive(false);
        }

        /// <summary>
        /// The flag must be set before the coroutine starts, or its loop would exit on the first
        /// frame.
        /// </summary>
        void HandleOnSaveVideoAsync(string origPath, string destPath)
        {
            _videoLoading = true;
            StartCoroutine(ShowLoadingIcon());
            CopyVideoAsync(origPath, destPath);
        }

        IEnumerator ShowLoadingIcon()
        {
            SetAddVideoState(VideoIconState.Loading);
            while (_videoLoading)
            {
                // Spins the icon 5 degrees per rendered frame until the copy clears the flag.
                LoadingVideoImage.transform.Rotate(0, 0, -5);
                yield return null;
            }
            LoadingVideoImage.transform.ResetLocalTransform();
            SetAddVideoState(VideoIconState.Delete);
        }

        async void CopyVideoAsync(string origPath, string destPath)
        {
            // Both streams are opened for async I/O with no sharing. FileMode.Create overwrites an
            // existing destination.
            var OrigStream = new FileStream(origPath, FileMode.Open, FileAccess.Read, FileShare.None, 4096, true);
            var DestStream = new FileStream(destPath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true);
            await OrigStream.CopyToAsync(DestStream);
            OrigStream.Close();
            DestStream.Close();
            // Clearing the flag ends ShowLoadingIcon's loop on its next frame, which then switches
            // the icon to Delete.
            _videoLoading = false;
        }

        void HandleOnSaveVideoSync(string origPath, string destPath)
        {
            // Unity cannot start a coroutine on an inactive or disabled behaviour, so in that case
            // the copy runs immediately without the loading icon.
            if (isActiveAndEnabled)
                StartCoroutine(ChangeIconAndCopy(origPath, destPath));
            else
            {
                // File.Copy without an overwrite flag throws if destPath already exists.
                File.Copy(origPath, destPath);
                SetAddVideoState(VideoIconState.Delete);
            }
        }

        IEnumerator ChangeIconAndCopy(string origPath, string destPath)
        {
            SetAddVideoState(VideoIconState.Loading);
            // Waits one frame so the Loading icon is drawn before the blocking File.Copy stalls
            // the main thread.
            yield return null;
            File.Copy(origPath, destPath);
            SetAddVideoState(VideoIconState.Delete);
        }
    }
}
