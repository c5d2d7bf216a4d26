/*
 * Popup that lists the parameters of an exercise before it is confirmed. PostInject stores the
 * configuration and localization services and the parameter database, then asks the GUI service
 * for the common HUD sprite atlas. The atlas is either returned at once or assigned later through
 * HandleOnAtlasReady. Each Show call runs the base popup and then adds one row per parameter under
 * the layout group. The SCENARIO entry also sets the popup image.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using UnityEngine.Serialization;
using TellaDor.Services;
using UnityEngine.U2D;

using TellaDor.HUD;
using TellaDor.Configuration;

internal class ExerciseConfirmationPopup : COM_Popup
{
    private IConfiguration   _configuration;
    private ILocalizationService  _localization;
    
    private ParamDB           _paramDB;

    [SerializeField] VerticalLayoutGroup _gridComponent = null;
    public Image image;

    private SpriteAtlas atlas;

    [Inject]
    void PostInject(IConfiguration configuration, ILocalizationService localization)
    {
        _configuration        = configuration;
        _localization         = localization;

        _paramDB              = _configuration.OriginalSimParametersDB;
        atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
    }

    public override void Show(IPopupData data)
    {
        ExerciseParamsPopupData castData = data as ExerciseParamsPopupData;

        // Passes the cast result to the base class, so data that is not ExerciseParamsPopupData
        // reaches it as null.
        base.Show(castData);
        CreateParamsHUDElement(castData);

        
    }

    public override void Show(IPopupData data, System.Func<string, bool> callback)
    {
        ExerciseParamsPopupData castData = data as ExerciseParamsPopupData;

        base.Show(data, callback);
        CreateParamsHUDElement(castData);
    }
    
    /// <summary>
    /// Rows are only added here. Nothing in this class removes the rows from an earlier Show call.
    /// </summary>
    private void CreateParamsHUDElement(ExerciseParamsPopupData paramsPopupData)
    {
        GameObject widgetPrefab = Resources.Load<GameObject>("XMLParamsInfoButton");

        foreach (KeyValuePair<string, string> kvp in paramsPopupData.Params)
        {
            GameObject go = HUDTools.AddChild(_gridComponent.gameObject, widgetPrefab);

            HDES_InfoParam paramComponent = go.GetComponent<HDES_InfoParam>();

            if (paramComponent != null)
            {
                // Each key is a parameter ID in the database. Each value selects one of that
                // parameter's values, which supplies a localization key for the display text and
                // an icon name.
                TellaDor.Configuration.ExerciseParam param = _paramDB.GetParamByID(kvp.Key);

                if (kvp.Key.Equals("SCENARIO"))
                {
                    // Depends on the atlas being loaded by now. If the GUI service delivers it
                    // through HandleOnAtlasReady, that callback must already have run.
                    image.sprite = atlas.GetSprite(param.GetValue(kvp.Value).Icon);
                }

                paramComponent.m_Title.text = _localization.Get(param.Title);
                paramComponent.SetParamValue(_localization.Get(param.GetValue(kvp.Value).ShowValueAs));
            }
        }

        // Needed so the layout group does the adjustments in the same frame.
        _gridComponent.SetLayoutHorizontal();
        _gridComponent.SetLayoutVertical();

        // Runs on every Show. It frees assets that are no longer referenced and forces a full
        // garbage collection, so each time the popup opens it costs a pause.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void HandleOnAtlasReady(UnityEngine.Object _atlas)
    {
        atlas = (SpriteAtlas)_atlas;
    }
}
