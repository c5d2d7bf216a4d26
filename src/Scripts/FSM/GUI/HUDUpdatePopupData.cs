/*
 * Fills a popup telling the user about an update and stores it in an FSM object variable. The
 * current version comes from the bundle service. If the service is ready at injection, the version
 * is read at once. Otherwise it arrives through a one-shot event handler. OnEnter compares that
 * version with the user environment variable "latestVersion". When the two match, it picks the
 * "contents" texts; when they differ, it picks the texts that name both versions.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;
using TellaDor.Log;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GUI)]
	[HutongGames.PlayMaker.Tooltip ("Send update information to a variable")]
	public class HUDUpdatePopupData : FsmStateAction
	{
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        public FsmObject PopupDataContainer;
        [Inject]
        private ILocalizationService _localization;
        /// <summary>
        /// The field starts empty, so until the bundle version arrives, comparisons use an empty
        /// string.
        /// </summary>
        private string currentVersion = string.Empty;
        [Inject]
        private IBundleService bundleservice;

        /// <summary>
        /// Zenject calls this method after it fills the injected fields, so bundleservice is set by
        /// then.
        /// </summary>
        [Inject]
        protected void Initialize()
        {
            if (bundleservice.IsServiceReady)
            {
                currentVersion = bundleservice.ReadLatestVersion();
            }
            else
            {
                bundleservice.OnBundleVersionResult += HandleLabelversion;
            }
        }


        public override void OnEnter()
        {
            string _newVersionNumber = string.Empty;
            try
            {
                // A missing variable gives null. Since Equals(null) is false, the version-update
                // branch is chosen. If reading throws, the value stays empty.
                _newVersionNumber = System.Environment.GetEnvironmentVariable("latestVersion", System.EnvironmentVariableTarget.User);
            }
            catch
            {
                logger.Log("Error: Environment.GetEnvironmentVariable(latestVersion, EnvironmentVariableTarget.User);");
            }

            PopUpData _popupData = (PopUpData)ScriptableObject.CreateInstance(typeof(PopUpData));
            // With both values empty, for example before any version is known and while the
            // variable read fails, Equals is true and the contents popup is shown.
            if (currentVersion.Equals(_newVersionNumber))
            {
                _popupData.title = _localization.Get("update_contents_popup_title");
                _popupData.message = _localization.Get("update_contents_popup_description");
            }
            else
            {
                _popupData.title = _localization.Get("update_popup_title");
                // With current version A and new version B, the text reads part1 + " A " + part2 +
                // " B" + part3; no space comes before part3.
                _popupData.message = _localization.Get("update_popup_description_1") + " " + currentVersion + " " + _localization.Get("update_popup_description_2")
                   + " " + _newVersionNumber + _localization.Get("update_popup_description_3");
            }
                
            PopupDataContainer.Value = _popupData;
            Finish();
        }

        private void HandleLabelversion(string result)
        {
            currentVersion = result;
            // The handler detaches itself after the first result, so later version events do not
            // overwrite currentVersion.
            bundleservice.OnBundleVersionResult -= HandleLabelversion;
        }
    }

}
