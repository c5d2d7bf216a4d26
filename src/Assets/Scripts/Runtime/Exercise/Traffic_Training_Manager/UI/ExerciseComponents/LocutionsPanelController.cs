/*
 * Edits the exercise's locutions, which are alias and text pairs, as a scrolling list with one row
 * per locution. Injection builds a row for each locution the training manager service returns, and
 * each row's fields and delete button are wired back to this controller. A field's value is
 * remembered when the field is selected and compared at end of edit, so only real changes reach
 * the service. Renaming an alias stores the entry under the new alias and then deletes the old
 * one. SaveLocutionsToFile leaves persistence to the service.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using TellaDor.Services.SceneController;
using Zenject;
using TellaDor.Services.TrainingManager;
using TellaDor.Configuration;

namespace TrainingManager.UI
{
    public class LocutionsPanelController : MonoBehaviour
    {
        [SerializeField] GameObject locutionsParent;
        [SerializeField] GameObject locutionRowPrefab;
        [SerializeField] InfoPopupController popupController;

        /// <summary>
        /// The injected interface is cast to the concrete class; with any other implementation the
        /// cast yields null.
        /// </summary>
        private TrainingManagerEditorGlobalService tmGlobalService;
        /// <summary>
        /// Shared by all rows, so these hold the value of whichever field was selected most
        /// recently.
        /// </summary>
        private string previousAlias;
        private string previousContent;
        private DiContainer container;

        #region IOC

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tmg, DiContainer container)
        {
            tmGlobalService = tmg as TrainingManagerEditorGlobalService;
            this.container = container;
            // Rows are built during injection, so the service must already hold the locutions at
            // that point.
            LoadLocutions();
        }

        public void LoadLocutions()
        {
            var locutions = tmGlobalService.GetLocutions();

            foreach (TMText locution in locutions)
            {
                LoadLocution(locution);
            }
        }

        #endregion

        #region Initialization
        private void LoadLocution(TMText tmLocution)
        {
            // Rows are instantiated through the DI container so their own dependencies get
            // injected.
            GameObject locRow = container.InstantiatePrefab(locutionRowPrefab);
            locRow.transform.parent = locutionsParent.transform;
            var locutionController = locRow.GetComponent<LocutionRowController>();
            if (ObjectUtil.IsNotNull(locutionController))
            {
                InitLocution(locutionController, tmLocution);
            }
            else
            {
                // A row without a controller stays in the list but is left unwired.
                Debug.LogError("Trying to instantiate a LocutionRowPrefab without an attached LocutionRowController script.");
            }
        }
        #endregion

        public void AddNewLocution(GameObject locutionParent)
        {
            // Only one blank row may exist at a time: if any row has an empty alias, no row is
            // added and the popup is shown instead, when one is assigned. A new row's locution is
            // not stored until an alias is entered.
            if (!AnyEmptyLocution())
            {
                GameObject locRow = container.InstantiatePrefab(locutionRowPrefab);
                locRow.transform.parent = locutionsParent.transform;
                var locutionController = locRow.GetComponent<LocutionRowController>();
                if (ObjectUtil.IsNotNull(locutionController))
                {
                    TMText tmLocution = new TMText();
                    tmLocution.Alias = string.Empty;
                    tmLocution.Text = string.Empty;
                    // Locked is kept as a string, here the text form of false.
                    tmLocution.Locked = false.ToString();
                    InitLocution(locutionController, tmLocution);
                }
            }
            else if (ObjectUtil.IsNotNull(popupController))
            {
                popupController.ShowPopup();
            }
        }

        private void InitLocution(LocutionRowController locutionController, TMText tmLocution)
        {
            locutionController.Initialize(tmLocution);
            locutionController.AliasInputField.onSelect.AddListener((value) => StorePreviousAlias(value));
            // Alias edits go through the duplicate check, while content edits are stored directly.
            locutionController.AliasInputField.onEndEdit.AddListener((value) => StoreLocutionWithCheck(locutionController, value)); // If end editing, store temporary!
            locutionController.ContentInputField.onSelect.AddListener((value) => StorePreviousContent(value));
            locutionController.ContentInputField.onEndEdit.AddListener((value) => StoreLocution(locutionController, value)); // If end editing, store temporary
            locutionController.DeleteButton.onClick.AddListener(() => DeleteLocution(locutionController));
            // The coroutine can only start on an active and enabled component, so rows built while
            // the panel is hidden do not trigger a scroll.
            if (isActiveAndEnabled) StartCoroutine(ScrollToBottom());
        }

        private void StorePreviousAlias(string value)
        {
            this.previousAlias = value;
        }

        private void StorePreviousContent(string value)
        {
            this.previousContent = value;
        }

        /// <summary>
        /// Stores the currently modified locution into Exercise Locutions.
        /// </summary>
        /// <param name="locutionController"></param>
        /// <param name="newContent"></param>
        private void StoreLocution(LocutionRowController locutionController, string newContent)
        {
            //Comprobamos si el nuevo valor de texto es distinto al original.
            if (this.previousContent != newContent)
            {
                // Content for a row with no alias yet is not stored; it is stored together with
                // the alias once one is accepted. A hidden edit button marks the entry as an
                // exercise locution.
                string locutionAlias = locutionController.AliasInputField.text;
                if (locutionAlias != string.Empty)
                {
                    bool isExerciseLocution = !locutionController.EditButton.gameObject.activeSelf;
                    tmGlobalService.AddOrModifyExerciseLocution(locutionAlias, newContent, isExerciseLocution);
                }
            }

        }
        /// <summary>
        /// A new alias is accepted only if it changed, is non-empty and no locution already uses
        /// it. The entry is then stored under the new alias with the row's current text, and the
        /// old alias entry is deleted unless it was empty. Otherwise the field reverts to the alias
        /// it had when selected; for example, renaming SPEED to BRAKE while BRAKE already exists
        /// restores SPEED.
        /// </summary>
        private void StoreLocutionWithCheck(LocutionRowController locutionController, string newAlias)
        {
            //Comprobamos si el nuevo valor de texto es distinto al original.
            if (newAlias != previousAlias)
            {
                if (newAlias != string.Empty && ObjectUtil.IsNull(tmGlobalService.GetLocution(newAlias)))
                {
                    string locutionText = locutionController.ContentInputField.text;
                    bool isExerciseLocution = !locutionController.EditButton.gameObject.activeSelf;
                    tmGlobalService.AddOrModifyExerciseLocution(newAlias, locutionText, isExerciseLocution);
                    if (previousAlias != string.Empty) tmGlobalService.DeleteLocution(previousAlias);
                }
                else
                {
                    locutionController.AliasInputField.text = previousAlias;
                }

            }
        }

        public void SaveLocutionsToFile()
        {
            tmGlobalService.SaveLocutionsToFile();
        }

        private void DeleteLocution(LocutionRowController locutionController)
        {
            // The entry is removed by the alias currently shown in the field, then the row is
            // destroyed.
            string alias = locutionController.AliasInputField.text;
            tmGlobalService.DeleteLocution(alias);
            Destroy(locutionController.gameObject);
        }

        private bool AnyEmptyLocution()
        {
            // Only rows under locutionsParent are checked, and a blank alias field counts as
            // empty.
            var locutionRows = locutionsParent.GetComponentsInChildren<LocutionRowController>();
            foreach (LocutionRowController locRow in locutionRows)
            {
                if (locRow.AliasInputField.text == string.Empty) return true;
            }

            return false;
        }

        private IEnumerator ScrollToBottom()
        {
            // Waits until end of frame so the layout includes the new row; a normalized vertical
            // position of 0 is the bottom of the list.
            yield return new WaitForEndOfFrame();
            var scrollRect = GetComponentInChildren<ScrollRect>();
            if (ObjectUtil.IsNotNull(scrollRect)) scrollRect.verticalNormalizedPosition = 0f;
        }
    }
}
