/*
 * Drives a menu panel that describes the exercise parameter under selection and keeps a strip of
 * small icons for values already chosen. An event hub delivers four message types. Control-button
 * info switches the panel to a title, description and data-button view. A parameter value fills
 * the title, description and main sprite and is then stored. A refresh message only stores. A
 * parameter message sets the category image. Stored values live in slots on the
 * HDES_ExerciseParameters descriptor, which every handler reads, so InitializeComponent must run
 * before events arrive. Sprites come from two atlases requested at injection.
 */
namespace TellaDor.HUD
{
    using System;
    using TellaDor;
    using TellaDor.Configuration;
    using TellaDor.Services;
    using Zenject;
    using TellaDor.ZMS;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using UnityEngine.U2D;
    using UnityEngine.SceneManagement;
    using TMPro;

    /// <summary>
    /// State is split between private flags derived from the stored scenario, weather and vehicle
    /// values and the descriptor's per-parameter slots, each pairing a parameterValue with a
    /// parameterImage. The Show* methods read both to decide which strip icons fade in, and the
    /// Hide* methods fade out whole groups so that only one group is visible after each save.
    /// </summary>
    public class HCOM_ExerciseParameters : AbstractHComponent
    {
		/// <summary>
		/// Atlas used by LoadCurrentIcon for "vehicleType" and the vehicle-related IDs. It is first
		/// assigned from GetSpriteAtlas's return value and assigned again when HandleOnAtlasReady
		/// runs.
		/// </summary>
		private 
		UnityEngine.U2D.SpriteAtlas vehiclesAtlas;
        /// <summary>
        /// Atlas for every other sprite: scenario main sprites, header and footer backgrounds, mini
        /// sprites, the category image and each "_icon2" strip icon. Many steps skip their sprite
        /// work while it is null. It is assigned from GetSpriteAtlas's return value and again by
        /// OnSceneAtlasReady.
        /// </summary>
        private 
        UnityEngine.U2D.SpriteAtlas commonAtlas;
        /// <summary>
        /// Taken from AllowableLoad on the vehicle looked up when a "vehicleType" value is saved,
        /// and reset to false in InitializeComponent. In ShowVehicleIcon2 it gates the
        /// charge-position image and its longitudinal, lateral and vertical icons.
        /// </summary>
        bool positionChargeVisible = false;
        /// <summary>
        /// Taken from AllowableLoadViscosity of the selected vehicle. It gates the viscosity icon
        /// and whether that icon keeps a place in the layout.
        /// </summary>
        bool chargeViscosityVisible = false;
        /// <summary>
        /// Taken from AllowableLoadType of the selected vehicle. ShowVehicleIcon2 uses it to gate
        /// both the charge-type icon and the charge-level icon.
        /// </summary>
        bool chargeTypeVisible = false;
        /// <summary>
        /// Taken from BlindSpotOnBoardOnBoard of the selected vehicle. It gates the blind-spot icon
        /// in ShowAdvancedVehicleIcon2.
        /// </summary>
        bool blindSpotVisible = false;
        /// <summary>
        /// Taken from CruiseSpeedOnBoard of the selected vehicle. It gates the cruise-speed icon in
        /// ShowAdvancedVehicleIcon2.
        /// </summary>
        bool cruiseSpeedVisible = false;
        /// <summary>
        /// Taken from ParkingSensorOnBoard of the selected vehicle. It gates the parking-sensor
        /// icon in ShowAdvancedVehicleIcon2.
        /// </summary>
        bool parkingSensorVisible = false;
        /// <summary>
        /// Boolean taken from SpeedLimiterOnBoard of the selected vehicle. It gates the
        /// speed-limiter icon in ShowAdvancedVehicleIcon2.
        /// </summary>
        bool limiterSpeed = false;
        /// <summary>
        /// Boolean taken from HasSnowThickness of the selected vehicle but read by
        /// ShowAmbientIcon2. The snow-thickness ambient icon therefore depends on the vehicle
        /// choice, and it only reflects a new vehicle at the next ambient save.
        /// </summary>
        bool snowThickness = false;
        /// <summary>
        /// Set when a "weatherType" value is saved, true when its AllowsChains field equals "1". It
        /// gates the chains icon in ShowPickupVehicleIcon2.
        /// </summary>
        bool hasChainsAvailable = false;
        /// <summary>
        /// Set when a "scenario" value is saved, true when its HasTraffic field equals "1". It
        /// gates the traffic icon in ShowAmbientIcon2, and when false that method also rewrites the
        /// stored traffic value's MiniIcon. All these flags start false, so gated icons stay hidden
        /// until the value they derive from has been saved.
        /// </summary>
        bool hasTraffic = false;
        /// <summary>
        /// Value whose main-sprite load was deferred because an atlas was still null. Each deferral
        /// overwrites it, so only the most recent request is kept. The atlas callbacks consume it
        /// and set it back to null.
        /// </summary>
        ExerciseParamValue loadParamSprite = null;
        /// <summary>
        /// Prevents double subscription, since both PostInject and OnEnable subscribe the same four
        /// handlers. OnDisable clears it so that a later OnEnable subscribes again.
        /// </summary>
        private bool subscribed = false;
        /// <summary>
        /// These four handles are kept only so that OnDisable can pass each one back to
        /// UnSubscribe.
        /// </summary>
        Subscription<ExerciseParamValue> subsParamValueSubscription;
        Subscription<RefreshParamValues> paramOptionValueSubscription;
        Subscription<ExerciseParam> paramValueSubscription;
        Subscription<ButtonDescriptionInfo> controlButtonsSubscription;
        /// <summary>
        /// Zenject field injection. Queried by menu key eight times when a "vehicleType" value is
        /// saved, to derive the vehicle capability flags.
        /// </summary>
        [Inject]
        IVehicleDatabaseService vehicleDb;
        /// <summary>
        /// Stays null until PostInject runs. OnEnable checks for this and skips subscribing, so an
        /// enable that happens before injection does not touch the hub.
        /// </summary>
        private IEventHUB _eventHub = null;
        /// <summary>
        /// Holds the UI references and per-parameter slots that all handlers read and write. It is
        /// assigned by the cast in InitializeComponent.
        /// </summary>
        private HDES_ExerciseParameters exerciseParametersDescriptor;
        /// <summary>
        /// Read only by OnParamChange, to find a category's icon name.
        /// </summary>
        private ParamDB paramDB;

        /// <summary>
        /// Zenject calls this [Inject] method with the hub and configuration. The early return on
        /// subscribed also skips the atlas requests and the paramDB assignment, so those are done
        /// only on a call that actually subscribes.
        /// </summary>
        [Inject]
        void PostInject(IEventHUB eventHub, IConfiguration configuration)
        {
            // The hub is stored before the guard so that OnEnable and OnDisable can use it even
            // when this call returns early.
            this._eventHub = eventHub;
            if (subscribed) return;
            paramValueSubscription = _eventHub.Subscribe<ExerciseParam>(OnParamChange);
            subsParamValueSubscription = _eventHub.Subscribe<ExerciseParamValue>(OnParamValueChange);
            paramOptionValueSubscription = _eventHub.Subscribe<RefreshParamValues>(OnParamValueRefresh);
            controlButtonsSubscription = _eventHub.Subscribe<ButtonDescriptionInfo>(OnControlButtonChange);
            subscribed = true;
			// GetSpriteAtlas both returns an atlas and takes a callback. The callbacks overwrite
			// these fields, so either path can supply the atlas, and deferred icon loads resume
			// only from the callbacks.
			vehiclesAtlas = _guiService.GetSpriteAtlas("HUD_GP_Images_Atlas.spriteatlas", HandleOnAtlasReady);
            commonAtlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", OnSceneAtlasReady);
            paramDB = configuration.OriginalSimParametersDB;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other descriptor type. Every handler
        /// dereferences exerciseParametersDescriptor, so events that arrive before this call cannot
        /// be handled. Only positionChargeVisible is reset here; the other flags and the descriptor
        /// slots keep their values across re-initialization.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            exerciseParametersDescriptor = (HDES_ExerciseParameters)descriptor;
            positionChargeVisible = false;
        }

        /// <summary>
        /// screenData is ignored; the panel content changes only through the hub event handlers.
        /// </summary>
        public override void ShowComponent(System.Object screenData)
        {
        }

        /// <summary>
        /// Switches the panel to the control-button view: it shows texts and sprites named by the
        /// info, hides the category image, the description rows and every strip icon, and shows the
        /// data button with a label chosen from the title. OnParamValueChange reverses the row and
        /// button visibility.
        /// </summary>
        private void OnControlButtonChange(ButtonDescriptionInfo info)
        {
            // The header and the title use the same localization key; only the header is
            // upper-cased.
            exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get(info.Title).ToUpper();
            exerciseParametersDescriptor.ParamTitle.text = Localization.Get(info.Title);
            exerciseParametersDescriptor.ParamDescription.text = Localization.Get(info.Description);
            // All sprite swaps below need commonAtlas. While it is null, the previous sprites stay
            // and the footer is neither faded in nor out.
            if (commonAtlas != null)
            {
                // Each sprite name is applied only when it is non-null and non-empty, so an empty
                // name keeps the previous sprite rather than clearing it. The mini sprite fades in
                // over 1.8 s.
                if (ObjectUtil.IsNotNull(info.MiniIcon) && !info.MiniIcon.Equals(string.Empty))
                {
                    exerciseParametersDescriptor.ParamMiniSprite.sprite = commonAtlas.GetSprite(info.MiniIcon);
                    exerciseParametersDescriptor.ParamMiniSprite.CrossFadeAlpha(1.0f, 1.8f, false);
                }
                
                if (ObjectUtil.IsNotNull(info.HeadBackground) && !info.HeadBackground.Equals(string.Empty))
                    exerciseParametersDescriptor.HeadBackground.sprite = commonAtlas.GetSprite(info.HeadBackground);
                if (ObjectUtil.IsNotNull(info.TitleSeparator) && !info.TitleSeparator.Equals(string.Empty))
                    exerciseParametersDescriptor.TitleSeparator.sprite = commonAtlas.GetSprite(info.TitleSeparator);
                // The footer fades in over 0.4 s when its name resolves to a sprite in the atlas.
                // It fades out when the name is empty or the atlas returns nothing for it; for
                // example, an empty FootBackground hides the footer.
                if (ObjectUtil.IsNotNull(info.FootBackground) && !info.FootBackground.Equals(string.Empty))
                {
                    var spriteFooter = commonAtlas.GetSprite(info.FootBackground);
                    if (ObjectUtil.IsNotNull(spriteFooter))
                    {
                        exerciseParametersDescriptor.FootBackground.sprite = spriteFooter;
                        exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(1.0f, 0.4f, false);
                    }

                    else
                        exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(0.0f, 0.4f, false);

                }
                else
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(0.0f, 0.4f, false);
                if (ObjectUtil.IsNotNull(info.Icon) && !info.Icon.Equals(string.Empty))
                    exerciseParametersDescriptor.ParamSprite.sprite = commonAtlas.GetSprite(info.Icon);
            }
            // Fades out the category image that OnParamChange set and faded in.
            exerciseParametersDescriptor.CategoryImage.CrossFadeAlpha(0.0f, 0.4f, false);
            // The loop runs over the label array and checks the index against the text array, so a
            // shorter text array is tolerated. OnParamValueChange reactivates these rows.
            for (int index = 0; index < exerciseParametersDescriptor.DescriptionsRowLabel.Length; index++)
            {
                exerciseParametersDescriptor.DescriptionsRowLabel[index].gameObject.SetActive(false);
                if (index < exerciseParametersDescriptor.DescriptionsRowText.Length)
                    exerciseParametersDescriptor.DescriptionsRowText[index].gameObject.SetActive(false);
            }
            // Every strip group is faded to alpha 0. Sprites, layout flags and the stored slot
            // values are left as they are, so the next Show* call can restore them.
            HideSceneCategoryImages();
            HideVehicleCategoryImages();
            HideAdvancedVehicleCategoryImages();
            HideAmbientCategoryImages();
            HideUserCategoryImages();
            HidePickupVehicleCategoryImages();
            // A title key equal to "menu_accept" labels the button with the confirm key; any other
            // title uses the select-mode key.
            if (info.Title.Equals("menu_accept"))
                 exerciseParametersDescriptor.ParamDataButton.GetComponent<Text>().text = Localization.Get("menu_confirm");
            else
                exerciseParametersDescriptor.ParamDataButton.GetComponent<Text>().text = Localization.Get("menu_select_mode");
            // The button is shown here and hidden by OnParamValueChange, so the two handlers
            // toggle it between the two views.
            exerciseParametersDescriptor.ParamDataButton.SetActive(true);
        }

        /// <summary>
        /// Fades the ambient images to alpha 0 over 0.4 s. Only the snow-thickness image is
        /// null-checked, matching ShowAmbientIcon2, so all the other images must be assigned on the
        /// descriptor.
        /// </summary>
        private void HideAmbientCategoryImages()
        {
            exerciseParametersDescriptor.DayTimeInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.WeatherInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.WindIntensityInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.WindDirectionInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            if (ObjectUtil.IsNotNull(exerciseParametersDescriptor.SnowThicknessInScene.parameterImage))
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// Covers spawn point and session time; the scenario itself has no strip icon.
        /// </summary>
        private void HideSceneCategoryImages()
        {
            exerciseParametersDescriptor.TimeInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.SpawnPointInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// Includes the charge-position image. LayoutElement.ignoreLayout is not touched here, so
        /// each image keeps the layout state ShowVehicleIcon2 last gave it.
        /// </summary>
        private void HideVehicleCategoryImages()
        {
            exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// Covers ABS, ASR, ESP and the four driver aids. ShowAdvancedVehicleIcon2 restores them
        /// according to the stored slot values and the vehicle flags.
        /// </summary>
        private void HideAdvancedVehicleCategoryImages()
        {
            exerciseParametersDescriptor.AbsInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.AsrInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.EspInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// Covers the chains and inclinometer images, which ShowPickupVehicleIcon2 restores.
        /// </summary>
        private void HidePickupVehicleCategoryImages()
        {
            exerciseParametersDescriptor.ChainsInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// Covers the breathalyzer and tiredness images, which ShowUserCategoryImages restores.
        /// </summary>
        private void HideUserCategoryImages()
        {
            exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            exerciseParametersDescriptor.TirednessInUser.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// List.Find returns the first category whose Id equals the parameter's Category, and its
        /// Icon names a sprite in commonAtlas, which fades in over 0.4 s. Neither the atlas nor the
        /// Find result is null-checked, so a loaded atlas and a matching category are expected
        /// here.
        /// </summary>
        private void OnParamChange(ExerciseParam param)
        {
            exerciseParametersDescriptor.CategoryImage.sprite = commonAtlas.GetSprite(paramDB.Categories.Find(x => x.Id.Equals(param.Category)).Icon);
            exerciseParametersDescriptor.CategoryImage.CrossFadeAlpha(1.0f, 0.4f, false);
        }

        /// <summary>
        /// Fills the panel for one parameter value and then stores it. A "-1" Value is first
        /// replaced by the stored value for the same ID. The method then hides the data button,
        /// reactivates the description rows, sets the texts, the main sprite and the mini sprite,
        /// and finally calls SaveCurrentsParameters.
        /// </summary>
        private void OnParamValueChange(ExerciseParamValue paramValue)
        {
            // A Value of "-1" means the stored value for this ID is shown instead. GetCurrentParam
            // returns null for an unknown ID or an empty slot, and the incoming object is kept in
            // that case. For example, "windIntensity" with "-1" and a stored wind value makes the
            // stored object supply the title, icons and save below.
            if (paramValue.Value == "-1")
            {
                var current = GetCurrentParam(paramValue.ID);
                if (current != null) paramValue = current;
            }
            // Hides the data button that OnControlButtonChange showed.
            exerciseParametersDescriptor.ParamDataButton.SetActive(false);
            // Unlike OnControlButtonChange, there is no empty-name check here, so the header
            // background is always replaced from the atlas when it is loaded.
            if (commonAtlas != null) exerciseParametersDescriptor.HeadBackground.sprite = commonAtlas.GetSprite(paramValue.HeadBackground);
            // Rows are reactivated according to their current text, which the previous save wrote.
            // The texts for this value are only rewritten by RefreshParameterInformation during
            // SaveCurrentsParameters at the end of this method.
            foreach (Text time in exerciseParametersDescriptor.DescriptionsRowLabel)
                if (ObjectUtil.IsNotNull(time.text)) time.gameObject.SetActive(true);
            foreach (Text text in exerciseParametersDescriptor.DescriptionsRowText)
                if (ObjectUtil.IsNotNull(text.text)) text.gameObject.SetActive(true);
            exerciseParametersDescriptor.ParamTitle.text = Localization.Get(paramValue.Title);
            exerciseParametersDescriptor.ParamDescription.text = Localization.Get(paramValue.Description);
            // The main sprite is loaded before saving. For "chargeType", the tanker branch in
            // SaveCurrentsParameters can then replace this sprite with the rewritten vehicle icon.
            LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, paramValue);
            // An empty MiniIcon fades the mini sprite out over 0.4 s. A non-empty one fades it in
            // over 1.8 s, as long as commonAtlas is loaded.
            if (!string.IsNullOrEmpty(paramValue.MiniIcon))
            {
                if (commonAtlas != null)
                {
                    // Weather intensity uses a composite name with no suffix: the stored weather's
                    // MiniIcon followed by this value's MiniIcon. For example, "W" and "I" give
                    // "WI". With no stored weather, the previous mini sprite stays but is still
                    // faded in.
                    if (paramValue.ID.Equals("weatherIntensity"))
                    {
                        if (exerciseParametersDescriptor.WeatherInScene.parameterValue != null)
                            exerciseParametersDescriptor.ParamMiniSprite.sprite = 
                                commonAtlas.GetSprite(exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + paramValue.MiniIcon);
                    }
                    else
                        exerciseParametersDescriptor.ParamMiniSprite.sprite = commonAtlas.GetSprite(paramValue.MiniIcon);
                    exerciseParametersDescriptor.ParamMiniSprite.CrossFadeAlpha(1.0f, 1.8f, false);
                }
            }

            else
            {
                exerciseParametersDescriptor.ParamMiniSprite.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            // Saving comes last so that the group hide/show, footer, header label and info rows
            // reflect this value.
            SaveCurrentsParameters(paramValue);
        }

        /// <summary>
        /// Stores a value without touching the title, description, main sprite, mini sprite or data
        /// button. SaveCurrentsParameters still updates the strip icons, footer, header label and
        /// info rows. It uses the same "-1" substitution as OnParamValueChange.
        /// </summary>
        void OnParamValueRefresh(RefreshParamValues pValue)
        {
            // RefreshParamValues is assigned to an ExerciseParamValue variable, so only its
            // ExerciseParamValue members are used below.
            ExerciseParamValue paramValue = pValue;
            if (paramValue.Value == "-1")
            {

                var current = GetCurrentParam(paramValue.ID);
                if (current != null) paramValue = current;
            }
            SaveCurrentsParameters(paramValue);
        }

        /// <summary>
        /// Returns the stored parameterValue of the descriptor slot that matches an ID, or null
        /// when the ID has no case here or the slot is still empty. The string switch is
        /// case-sensitive, so a key matches only when spelled exactly as written in its case label.
        /// </summary>
        private ExerciseParamValue GetCurrentParam(string key)
        {
            ExerciseParamValue cParamValue = null;
            switch (key)
            {

                case "scenario":
                    cParamValue = exerciseParametersDescriptor.SceneInScene.parameterValue;
                    break;
                case "vehicleType":
                    cParamValue = exerciseParametersDescriptor.VehicleInVehicle.parameterValue;
                    break;
                case "spawnPoint":
                    cParamValue = exerciseParametersDescriptor.SpawnPointInScene.parameterValue;
                    break;
                case "sessionTime":
                    cParamValue = exerciseParametersDescriptor.TimeInScene.parameterValue;
                    break;
                case "dayTime":
                    cParamValue = exerciseParametersDescriptor.DayTimeInScene.parameterValue;
                    break;
                case "transmissionType":
                    cParamValue = exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue;
                    break;
                case "weatherType":
                    cParamValue = exerciseParametersDescriptor.WeatherInScene.parameterValue;
                    break;
                case "weatherIntensity":
                    cParamValue = exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue;
                    break;
                case "weightCharge":
                    cParamValue = exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue;
                    break;
                case "chargeViscosity":
                    cParamValue = exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue;
                    break;
                case "positionCharge":
                    cParamValue = exerciseParametersDescriptor.ChargePositionInVehicle.parameterValue;
                    break;
                case "latPositionCharge":
                    cParamValue = exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue;
                    break;
                case "verPositionCharge":
                    cParamValue = exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue;
                    break;
                case "chargeType":
                    cParamValue = exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue;
                    break;
                case "windDirection":
                    cParamValue = exerciseParametersDescriptor.WindDirectionInScene.parameterValue;
                    break;
                case "windIntensity":
                    cParamValue = exerciseParametersDescriptor.WindIntensityInScene.parameterValue;
                    break;
                case "snowThickness":
                    cParamValue = exerciseParametersDescriptor.SnowThicknessInScene.parameterValue;
                    break;
                case "trafficIntensity":
                    cParamValue = exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue;
                    break;
                case "abs":
                    cParamValue = exerciseParametersDescriptor.AbsInVehicle.parameterValue;
                    break;
                case "asr":
                    cParamValue = exerciseParametersDescriptor.AsrInVehicle.parameterValue;
                    break;
                case "esp":
                    cParamValue = exerciseParametersDescriptor.EspInVehicle.parameterValue;
                    break;
                case "parkingSensor":
                    cParamValue = exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue;
                    break;
                case "blindSpotSensor":
                    cParamValue = exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue;
                    break;
                case "cruiseSpeed":
                    cParamValue = exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue;
                    break;
                case "speedLimiter":
                    cParamValue = exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue;
                    break;
                case "CHAINS":
                    cParamValue = exerciseParametersDescriptor.ChainsInVehicle.parameterValue;
                    break;
                case "INCLINOMETER":
                    cParamValue = exerciseParametersDescriptor.InclinometerInVehicle.parameterValue;
                    break;
                case "BREATHALYZER_LEVEL":
                    cParamValue = exerciseParametersDescriptor.BreathalyzerInUser.parameterValue;
                    break;
                case "TIREDNESS_LEVEL":
                    cParamValue = exerciseParametersDescriptor.TirednessInUser.parameterValue;
                    break;
            }

            return cParamValue;
        }

        /// <summary>
        /// Sets the panel's main sprite from the ID. The scenario and vehicle show their own Icon.
        /// Scene and ambient IDs show the stored scenario's Icon, and vehicle, driver-aid and user
        /// IDs show the stored vehicle's Icon, so the main sprite pictures the scene or vehicle
        /// rather than the parameter. IDs with no case leave the sprite unchanged.
        /// </summary>
        private void LoadCurrentIcon(Image paramSprite, ExerciseParamValue paramValue)
        {
			// The load is deferred while either atlas is null, even for IDs that read only one of
			// them. The value is kept in loadParamSprite for the atlas callbacks, and a later
			// deferral replaces an earlier one.
			if (vehiclesAtlas == null || commonAtlas == null)
			{
                 loadParamSprite = paramValue;
				return;
			}
            switch (paramValue.ID)
            {

                // The scenario's own Icon is looked up in commonAtlas.
                case "scenario":
                    paramSprite.sprite = commonAtlas.GetSprite(paramValue.Icon);
                    break;
                // The vehicle's own Icon is looked up in vehiclesAtlas. The tanker branch in
                // SaveCurrentsParameters relies on this case when it reloads the sprite with the
                // stored vehicle value.
                case "vehicleType":
                    paramSprite.sprite = vehiclesAtlas.GetSprite(paramValue.Icon);
                    break;
                // Scene and ambient IDs reuse the stored scenario's Icon. If no scenario has been
                // stored yet, the sprite is left as it was; for example, selecting "dayTime" first
                // keeps whatever sprite was shown before.
                case "spawnPoint":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                case "sessionTime":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                case "dayTime":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                case "weatherType":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                case "weatherIntensity":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                case "windIntensity":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                case "windDirection":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                case "snowThickness":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                case "trafficIntensity":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
                        paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
                    break;
                // Vehicle-related IDs reuse the stored vehicle's Icon from vehiclesAtlas and keep
                // the old sprite when no vehicle is stored. Because the tanker branch can rewrite
                // that Icon, these cases show the rewritten name afterwards.
                case "transmissionType":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "chargeType":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "weightCharge":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "chargeViscosity":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "positionCharge":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "latPositionCharge":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "VERT_POSITION_CHARGE":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "abs":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "asr":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "esp":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "blindSpotSensor":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "cruiseSpeed":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "speedLimiter":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "parkingSensor":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                // The driver-aid, pickup and user IDs below also show the stored vehicle's Icon,
                // under the same null rule.
                case "inclinometer":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "chains":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "breathalyzer":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;
                case "tiredness":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
                        paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
                    break;

            }
        }

        /// <summary>
        /// Stores a value in the slot its ID selects, replacing the previous object by reference.
        /// It then updates any flags derived from it, fades out the other icon groups, shows its
        /// own group and rewrites the info rows. Scenario and ambient IDs read the info rows from
        /// the stored scenario; all other IDs read them from the stored vehicle. An ID with no case
        /// changes nothing.
        /// </summary>
        private void SaveCurrentsParameters(ExerciseParamValue paramValue)
        {
            switch (paramValue.ID)
            {
                // The scenario sets hasTraffic from HasTraffic == "1". The flag is not read by
                // ShowSceneIcon2; it takes effect at the next ambient save. For example, a
                // scenario with "0" hides the traffic icon then.
                case "scenario":
                    if (exerciseParametersDescriptor.SceneInScene.parameterValue == null)
                        exerciseParametersDescriptor.SceneInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.SceneInScene.parameterValue = paramValue;
                    hasTraffic = exerciseParametersDescriptor.SceneInScene.parameterValue.HasTraffic.Equals("1");
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideAmbientCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowSceneIcon2();
                    // RefreshParameterInformation reads AdditionalInfo from its second argument.
                    // Scene and ambient cases pass the stored scenario, which therefore has to be
                    // stored before them.
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                // Spawn point and session time belong to the scene group, so they show
                // ShowSceneIcon2 with the scenario's info rows.
                case "spawnPoint":
                    if (exerciseParametersDescriptor.SpawnPointInScene.parameterValue == null)
                        exerciseParametersDescriptor.SpawnPointInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.SpawnPointInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideAmbientCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowSceneIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                case "sessionTime":
                    if (exerciseParametersDescriptor.TimeInScene.parameterValue == null)
                        exerciseParametersDescriptor.TimeInScene.parameterValue =  new ExerciseParamValue();
                    exerciseParametersDescriptor.TimeInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideAmbientCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowSceneIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                // Ambient IDs hide the scene group instead of the ambient one and show
                // ShowAmbientIcon2. The ambient icons are therefore recomputed from all stored
                // ambient slots on each ambient save.
                case "dayTime":
                    if (exerciseParametersDescriptor.DayTimeInScene.parameterValue == null)
                        exerciseParametersDescriptor.DayTimeInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.DayTimeInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                case "windIntensity":
                    if (exerciseParametersDescriptor.WindIntensityInScene.parameterValue == null)
                        exerciseParametersDescriptor.WindIntensityInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.WindIntensityInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                case "windDirection":
                    if (exerciseParametersDescriptor.WindDirectionInScene.parameterValue == null)
                        exerciseParametersDescriptor.WindDirectionInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.WindDirectionInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                case "snowThickness":
                    if (exerciseParametersDescriptor.SnowThicknessInScene.parameterValue == null)
                        exerciseParametersDescriptor.SnowThicknessInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.SnowThicknessInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                case "trafficIntensity":
                    if (exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue == null)
                        exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                // Besides storing, weather sets hasChainsAvailable from AllowsChains == "1". That
                // flag is read only by ShowPickupVehicleIcon2, so the chains icon reflects it at
                // the next chains or inclinometer save.
                case "weatherType":
                    if (exerciseParametersDescriptor.WeatherInScene.parameterValue == null)
                        exerciseParametersDescriptor.WeatherInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.WeatherInScene.parameterValue = paramValue;
                    hasChainsAvailable = exerciseParametersDescriptor.WeatherInScene.parameterValue.AllowsChains.Equals("1");
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                // The stored intensity is combined with the stored weather by ShowAmbientIcon2
                // when the weather's HasIntensity is "1".
                case "weatherIntensity":
                    if (exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue == null)
                        exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue = paramValue;
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideSceneCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAmbientIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
                    break;
                // The vehicle's Value is used as the menu key for eight GetByMenuKey lookups, one
                // per capability flag. The flags are set before ShowVehicleIcon2, so the vehicle
                // icons reflect the new vehicle at once, while the driver-aid, pickup and snow
                // icons change only at their groups' next saves.
                case "vehicleType":
                    if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.VehicleInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.VehicleInVehicle.parameterValue = paramValue;
                    chargeTypeVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).AllowableLoadType();
                    blindSpotVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).BlindSpotOnBoardOnBoard();
                    cruiseSpeedVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).CruiseSpeedOnBoard();
                    parkingSensorVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).ParkingSensorOnBoard();
                    limiterSpeed = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).SpeedLimiterOnBoard();
                    chargeViscosityVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).AllowableLoadViscosity();
                    positionChargeVisible = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).AllowableLoad();
                    snowThickness = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).HasSnowThickness();
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2();
                    // Vehicle, vehicle-detail, driver-aid, pickup and user cases all take the info
                    // rows from the stored vehicle, so a vehicle is expected to be stored before
                    // them.
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "transmissionType":
                    if (exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "weightCharge":
                    if (exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "chargeViscosity":
                    if (exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                // "positionCharge" is stored in the longitudinal slot, which ShowVehicleIcon2
                // reads for the longitudinal icon.
                case "positionCharge":
                    if (exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "latPositionCharge":
                    if (exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "verPositionCharge":
                    if (exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                // Charge type is stored like the other vehicle details but may also rewrite the
                // stored vehicle's icon name before the vehicle group is shown.
                case "chargeType":
                    if (exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue = paramValue;
                    // Only when the stored vehicle's Value is "TANKER_TRUCK" are
                    // "DANGEROUS_LIQUID" and "LIQUID" mapped to two fixed icon names. The name is
                    // written into the stored vehicle value, and the main sprite is reloaded
                    // through LoadCurrentIcon's "vehicleType" case. Any other charge value leaves
                    // the last written name in place.
                    if (ObjectUtil.IsNotNull(exerciseParametersDescriptor.VehicleInVehicle.parameterValue) && exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value == "TANKER_TRUCK")
                    {
                        if (paramValue.Value.Equals("DANGEROUS_LIQUID"))
                        {
                            exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon = "GP_CamArtCistPeligroso2";
                            LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                        }

                        else if (paramValue.Value.Equals("LIQUID"))
                        {
                            exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon = "GP_CamArtCist";
                            LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                        }
                    }
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                // ABS, ASR, ESP and the driver aids form the advanced group. It hides the basic
                // vehicle group and shows ShowAdvancedVehicleIcon2, which also switches the
                // footer.
                case "abs":
                    if (exerciseParametersDescriptor.AbsInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.AbsInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.AbsInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "asr":
                    if (exerciseParametersDescriptor.AsrInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.AsrInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.AsrInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "esp":
                    if (exerciseParametersDescriptor.EspInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.EspInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.EspInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "speedLimiter":
                    if (exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue == null)
                        exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "parkingSensor":
                    if (exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue == null)
                        exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "cruiseSpeed":
                    if (exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue == null)
                        exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "blindSpotSensor":
                    if (exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue == null)
                        exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowAdvancedVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                // Chains and inclinometer form the pickup group. ShowPickupVehicleIcon2 does not
                // set a footer, so the footer from the previous group stays.
                case "chains":
                    if (exerciseParametersDescriptor.ChainsInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.ChainsInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.ChainsInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    ShowPickupVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "inclinometer":
                    if (exerciseParametersDescriptor.InclinometerInVehicle.parameterValue == null)
                        exerciseParametersDescriptor.InclinometerInVehicle.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.InclinometerInVehicle.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideUserCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    ShowPickupVehicleIcon2();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

                // Breathalyzer and tiredness form the user group, but their info rows still come
                // from the stored vehicle.
                case "breathalyzer":
                    if (exerciseParametersDescriptor.BreathalyzerInUser.parameterValue == null)
                        exerciseParametersDescriptor.BreathalyzerInUser.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.BreathalyzerInUser.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowUserCategoryImages();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;
                case "tiredness":
                    if (exerciseParametersDescriptor.TirednessInUser.parameterValue == null)
                        exerciseParametersDescriptor.TirednessInUser.parameterValue = new ExerciseParamValue();
                    exerciseParametersDescriptor.TirednessInUser.parameterValue = paramValue;
                    HideSceneCategoryImages();
                    HideAmbientCategoryImages();
                    HideVehicleCategoryImages();
                    HideAdvancedVehicleCategoryImages();
                    HidePickupVehicleCategoryImages();
                    ShowUserCategoryImages();
                    RefreshParameterInformation(paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
                    break;

            }
        }

        /// <summary>
        /// Uses the vehicle footer, then decides each vehicle icon. An icon fades in over 1.8 s
        /// when its slot has a value, commonAtlas is loaded and its vehicle flag, if any, is true;
        /// otherwise it fades out over 0.4 s. Sprite names append "_icon2" to the stored MiniIcon,
        /// so "M" becomes "M_icon2".
        /// </summary>
        private void ShowVehicleIcon2()
        {
            if (commonAtlas != null)
            {
                var spriteFooter = commonAtlas.GetSprite("GP_Divfooter2");
                if (ObjectUtil.IsNotNull(spriteFooter))
                {
                    exerciseParametersDescriptor.FootBackground.sprite = spriteFooter;
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(1.0f, 0.4f, false);
                }

                else
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            // The viscosity icon also toggles LayoutElement.ignoreLayout, so a hidden icon takes
            // no space in its layout group. The image's GameObject must carry a LayoutElement for
            // both branches to work.
            if (exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue != null && commonAtlas != null && chargeViscosityVisible)
            {
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.gameObject.GetComponent<LayoutElement>().ignoreLayout = false;
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
            {
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
                exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.gameObject.GetComponent<LayoutElement>().ignoreLayout = true;
            }

            // The charge-position image depends only on the flag. No sprite is assigned and its
            // slot value is not read, and its layout space follows the same flag.
            if (positionChargeVisible)
            {
                exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.gameObject.GetComponent<LayoutElement>().ignoreLayout = false;
                exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.CrossFadeAlpha(1.0f, 0.4f, false);
            }

            else
            {
                exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.gameObject.GetComponent<LayoutElement>().ignoreLayout = true;
                exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            // The longitudinal, lateral and vertical icons each need their stored value and
            // positionChargeVisible. Unlike the viscosity icon, they do not change their layout
            // state.
            if (exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue != null && commonAtlas != null && positionChargeVisible)
            {
                exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
            {
                exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue != null && commonAtlas != null && positionChargeVisible)
            {
                exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
            {
                exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue != null && commonAtlas != null && positionChargeVisible)
            {
                exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
            {
                exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            // Charge level is gated by chargeTypeVisible, the AllowableLoadType flag, like the
            // charge-type icon below.
            if (exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue != null && commonAtlas != null && chargeTypeVisible)
            {
                exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            // Transmission has no vehicle flag; a stored value and a loaded atlas are enough to
            // show it.
            if (exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);


            if (exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue != null && commonAtlas != null && chargeTypeVisible)
            {
                exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

        }

        /// <summary>
        /// Shows the pickup icons without changing the footer. The chains icon needs a value, the
        /// atlas and hasChainsAvailable from the stored weather, so choosing a weather without
        /// chains hides it at the next pickup save.
        /// </summary>
        private void ShowPickupVehicleIcon2()
        {
            if (exerciseParametersDescriptor.ChainsInVehicle.parameterValue != null && commonAtlas != null && hasChainsAvailable)
            {
                exerciseParametersDescriptor.ChainsInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ChainsInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ChainsInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
            {
                exerciseParametersDescriptor.ChainsInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            // The inclinometer needs only a stored value and a loaded atlas.
            if (exerciseParametersDescriptor.InclinometerInVehicle.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.InclinometerInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// Uses the advanced-group footer, then decides each advanced icon with the same fade-in
        /// and fade-out rules and "_icon2" naming as the vehicle group.
        /// </summary>
        private void ShowAdvancedVehicleIcon2()
        {
            if (commonAtlas != null)
            {
                var spriteFooter = commonAtlas.GetSprite("GP_Divfooter3");
                if (ObjectUtil.IsNotNull(spriteFooter))
                {
                    exerciseParametersDescriptor.FootBackground.sprite = spriteFooter;
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(1.0f, 0.4f, false);
                }

                else
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            // ABS, ASR and ESP have no vehicle flag; a stored value and a loaded atlas are enough
            // to show them.
            if (exerciseParametersDescriptor.AbsInVehicle.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.AbsInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.AbsInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.AbsInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.AbsInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.AsrInVehicle.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.AsrInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.AsrInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.AsrInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.AsrInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.EspInVehicle.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.EspInVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.EspInVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.EspInVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.EspInVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            // Blind spot, parking sensor, speed limiter and cruise speed also need their vehicle
            // flag. A vehicle without the feature hides its icon even when a value is stored.
            if (exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue != null && commonAtlas != null && blindSpotVisible)
            {
                exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue != null && commonAtlas != null && parkingSensorVisible)
            {
                exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue != null && commonAtlas != null && limiterSpeed)
            {
                exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue != null && commonAtlas != null && cruiseSpeedVisible)
            {
                exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// The scene group uses the first footer and shows spawn point and session time with the
        /// usual rules.
        /// </summary>
        private void ShowSceneIcon2()
        {
            if (commonAtlas != null)
            {
                var spriteFooter = commonAtlas.GetSprite("GP_Divfooter1");
                if (ObjectUtil.IsNotNull(spriteFooter))
                {
                    exerciseParametersDescriptor.FootBackground.sprite = spriteFooter;
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(1.0f, 0.4f, false);
                }

                else
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(0.0f, 0.4f, false);
            }

            if (exerciseParametersDescriptor.SpawnPointInScene.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.SpawnPointInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SpawnPointInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.SpawnPointInScene.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.SpawnPointInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.TimeInScene.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.TimeInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.TimeInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.TimeInScene.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.TimeInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
        }

        /// <summary>
        /// The user group shares the first footer with the scene and ambient groups and shows
        /// breathalyzer and tiredness with the usual rules.
        /// </summary>
        private void ShowUserCategoryImages()
        {
            if (commonAtlas != null)
            {
                var spriteFooter = commonAtlas.GetSprite("GP_Divfooter1");
                if (ObjectUtil.IsNotNull(spriteFooter))
                {
                    exerciseParametersDescriptor.FootBackground.sprite = spriteFooter;
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(1.0f, 0.4f, false);
                }

                else
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(0.0f, 0.4f, false);
            }
            if (exerciseParametersDescriptor.BreathalyzerInUser.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.BreathalyzerInUser.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.TirednessInUser.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.TirednessInUser.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.TirednessInUser.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.TirednessInUser.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.TirednessInUser.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

        }

        /// <summary>
        /// The ambient group uses the first footer. It then decides weather, day time, wind, snow
        /// and traffic icons, three of them with extra conditions.
        /// </summary>
        private void ShowAmbientIcon2()
        {
            if (commonAtlas != null)
            {
                var spriteFooter = commonAtlas.GetSprite("GP_Divfooter1");
                if (ObjectUtil.IsNotNull(spriteFooter))
                {
                    exerciseParametersDescriptor.FootBackground.sprite = spriteFooter;
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(1.0f, 0.4f, false);
                }

                else
                    exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(0.0f, 0.4f, false);
            }
            // When an intensity is stored and the weather's HasIntensity is "1", the sprite name
            // joins weather, intensity and suffix. For example, "W" and "I" give "WI_icon2";
            // otherwise it is "W_icon2".
            if (exerciseParametersDescriptor.WeatherInScene.parameterValue != null && commonAtlas != null)
            {
                if (exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue != null && exerciseParametersDescriptor.WeatherInScene.parameterValue.HasIntensity.Equals("1"))
                    exerciseParametersDescriptor.WeatherInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + 
                        exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue.MiniIcon + "_icon2");
                else
                    exerciseParametersDescriptor.WeatherInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.WeatherInScene.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.WeatherInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.DayTimeInScene.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.DayTimeInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.DayTimeInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.DayTimeInScene.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.DayTimeInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.WindIntensityInScene.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.WindIntensityInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WindIntensityInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.WindIntensityInScene.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.WindIntensityInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            if (exerciseParametersDescriptor.WindDirectionInScene.parameterValue != null && commonAtlas != null)
            {
                exerciseParametersDescriptor.WindDirectionInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.WindDirectionInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.WindDirectionInScene.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
                exerciseParametersDescriptor.WindDirectionInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);

            // Snow thickness needs the vehicle-derived snowThickness flag. Its image is also
            // deactivated in the else branch, so it is reactivated before fading in. It fades in
            // over 0.4 s rather than 1.8 s.
            if (exerciseParametersDescriptor.SnowThicknessInScene.parameterValue != null && commonAtlas != null && snowThickness)
            {
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SnowThicknessInScene.parameterValue.MiniIcon + "_icon2");

                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.gameObject.SetActive(true);

                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.CrossFadeAlpha(1.0f, 0.4f, false);
            }

            else
            {
                
                // The image is null-checked before it is faded and deactivated, matching
                // HideAmbientCategoryImages.
                if (ObjectUtil.IsNotNull(exerciseParametersDescriptor.SnowThicknessInScene.parameterImage)){
                    exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
                    exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.gameObject.SetActive(false);
                }
            }
            // The traffic icon needs a stored value, the atlas and hasTraffic from the stored
            // scenario.
            if (exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue != null && commonAtlas != null && hasTraffic)
            {

                exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue.MiniIcon + "_icon2");
                exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.CrossFadeAlpha(1.0f, 1.8f, false);
            }

            else
            {
                // When the icon is hidden, the stored traffic value's MiniIcon is rewritten to a
                // fixed sprite name. This also happens when commonAtlas is null. The stored object
                // keeps that name afterwards.
                if (ObjectUtil.IsNotNull(exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue))
                    exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue.MiniIcon = "GP_Traffic00";
                exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.CrossFadeAlpha(0.0f, 0.4f, false);
            }
        }

        /// <summary>
        /// Writes the header label from the parameter's title, then fills each description row from
        /// the matching AdditionalInfo entry of the stored scenario or vehicle.
        /// currentVehicleOrScene must be non-null, since its AdditionalInfo is read without a
        /// check.
        /// </summary>
        private void RefreshParameterInformation(ExerciseParamValue paramValue, ExerciseParamValue currentVehicleOrScene)
        {
            exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get(paramValue.Title).ToUpper();
            for (int index = 0; index < exerciseParametersDescriptor.DescriptionsRowLabel.Length; ++index)
            {
                // Rows beyond AdditionalInfo are cleared. For example, with four label rows and
                // two entries, rows 0 and 1 are filled and rows 2 and 3 are set to empty.
                if (currentVehicleOrScene.AdditionalInfo.Length > index)
                {
                    // An entry with a null key leaves the row's previous texts, and a null value
                    // leaves the previous right-hand text. All localized texts are upper-cased.
                    if (ObjectUtil.IsNotNull(currentVehicleOrScene.AdditionalInfo[index].key))
                    {
                        exerciseParametersDescriptor.DescriptionsRowLabel[index].text = Localization.Get(currentVehicleOrScene.AdditionalInfo[index].key).ToUpper();
                        if (index < exerciseParametersDescriptor.DescriptionsRowText.Length && currentVehicleOrScene.AdditionalInfo[index].value != null)
                            exerciseParametersDescriptor.DescriptionsRowText[index].text = Localization.Get(currentVehicleOrScene.AdditionalInfo[index].value).ToUpper();
                    }
                }
                
                else
                {
                    // Clearing indexes the text array with the label index and no length check, so
                    // the text array must be at least as long as the label array.
                    exerciseParametersDescriptor.DescriptionsRowLabel[index].text = string.Empty;
                    exerciseParametersDescriptor.DescriptionsRowText[index].text = string.Empty;
                }
            }
        }
		
		
		/// <summary>
		/// Stores the loaded vehicles atlas. If a main-sprite load is pending, it passes that value
		/// to LoadCurrentIcon and then clears the pending field.
		/// </summary>
		private void HandleOnAtlasReady(UnityEngine.Object atlas)
        {
			vehiclesAtlas = (SpriteAtlas)atlas; 
			if (loadParamSprite != null)
			{
				this.LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, loadParamSprite);
				loadParamSprite = null;
			}
		}
        
        /// <summary>
        /// Same as HandleOnAtlasReady for commonAtlas: it stores the atlas, then passes any pending
        /// value to LoadCurrentIcon before clearing the field.
        /// </summary>
        private void OnSceneAtlasReady(UnityEngine.Object atlas )
        {
            commonAtlas = (SpriteAtlas)atlas;
            if (loadParamSprite != null)
            {
                this.LoadCurrentIcon(exerciseParametersDescriptor.ParamSprite, loadParamSprite);
                loadParamSprite = null;
            }
        }

        /// <summary>
        /// Unity calls this when the component is enabled. It resubscribes the four handlers after
        /// OnDisable, and does nothing when they are already subscribed or the hub has not been
        /// injected yet.
        /// </summary>
        private void OnEnable()
        {
            if (subscribed || _eventHub == null) return;
            paramValueSubscription = _eventHub.Subscribe<ExerciseParam>(OnParamChange);
            subsParamValueSubscription = _eventHub.Subscribe<ExerciseParamValue>(OnParamValueChange);
            paramOptionValueSubscription = _eventHub.Subscribe<RefreshParamValues>(OnParamValueRefresh);
            controlButtonsSubscription = _eventHub.Subscribe<ButtonDescriptionInfo>(OnControlButtonChange);
            subscribed = true;
        }

        /// <summary>
        /// Unity calls this when the component is disabled. It releases all four subscriptions, so
        /// a disabled panel receives no events, and clears the flag so that OnEnable can subscribe
        /// again.
        /// </summary>
        private void OnDisable()
        {
            _eventHub.UnSubscribe(paramValueSubscription);
            _eventHub.UnSubscribe(subsParamValueSubscription);
            _eventHub.UnSubscribe(paramOptionValueSubscription);
            _eventHub.UnSubscribe(controlButtonsSubscription);
            subscribed = false;
        }

    }
}
