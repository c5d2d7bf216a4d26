/*
 * Drives a truck or bus dashboard panel from data bus values. Each subscribed key updates a cached
 * field and redraws either LED digit images (odometer, autonomy, distance, average speed, fuel
 * use, travel time) or the vehicle picture with its doors, ramp, stop brake and fifth-wheel lock.
 * Four shared flags decide what may show: engine running, the ignition key state, the
 * forced-display flag set during the key animation, and the bus flag taken from the current
 * vehicle. InitializeComponent reads the descriptor before base setup. InitDict builds the
 * menu-key map and requests the sprite atlas, whose callback replays the vehicle sprite and ramp
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Most draw methods share one gate: the engine is running, or the key state is 0 (the written
    /// form "running || (key == 0 &amp;&amp; !running)" reduces to that). The digit displays also
    /// open the gate while _isIgnitionKey is set. The bus-only parts and the fifth wheel close it
    /// again while that flag is set.
    /// </summary>
    public class TPVehicleTypeHandler : TruckPanelHandler
    {
        #region Variables
        /// <summary>
        /// Cached last values of the bus keys. Each Set* handler keeps the cached value when handed
        /// an object whose Id is not its own key. DisplayIndicators and ForceDisplayIndicators zero
        /// most of them and pass them as fallbacks to GetValue.
        /// </summary>
        private float _odometer;
        private float _distanceTraveled;
        private float _averageVelocity;
        private float _autonomy;
        private float _fuelConsumption;
        private float _averageFuelConsumption;
        private float _timeTravel;
        private bool _isEngineRunning;
        /// <summary>
        /// Maps a vehicle menu key (compared with UserVehicleHelper.MenuKey) to the image group
        /// drawn for it. InitDict fills it with the fixed groups that have an image.
        /// SetUserVehicleSpriteToVehicleTypes may add the truck group under the user's own key.
        /// </summary>
        private Dictionary<string, AbstractHComponentDescriptor.VehicleGroup> vehicleTypes;
        /// <summary>
        /// The group matched by the last SetVehicleGraphic call. The ramp, stop-brake and per-door
        /// images are read from it, so they follow whichever vehicle matched last. If no key
        /// matches, it keeps its previous value.
        /// </summary>
        private AbstractHComponentDescriptor.VehicleGroup _currentVechicleGroup;
        /// <summary>
        /// Set only in SetVehicleGraphic from userVehicle.IsBus(). When true, doors, ramp and stop
        /// brake may show. When false, the fifth-wheel lock may show and trailer brake and opening
        /// box follow the base panel.
        /// </summary>
        private bool _isBus;
        /// <summary>
        /// The VEHICLE_TYPE parameter value whose Value equals the exercise's chosen type. Its Icon
        /// string is the base of the truck sprite name.
        /// </summary>
        ExerciseParamValue currentUserVehicleInfo;
        private bool _lockedFifthWheel;
        /// <summary>
        /// Gates the real values of autonomy and average fuel consumption. When it is false, those
        /// displays show placeholder digits.
        /// </summary>
        private bool _sufficientMeanSpeed;
        /// <summary>
        /// Gates the real value of current fuel consumption. When it is false, that display shows
        /// placeholder digits.
        /// </summary>
        private bool _sufficientSpeed;
        /// <summary>
        /// True only between ForceDisplayIndicators(true) and the next DisplayIndicators or
        /// ForceDisplayIndicators(false). While it is set, digit displays stay lit but the vehicle
        /// image, bus parts and fifth wheel stay hidden.
        /// </summary>
        private bool _isIgnitionKey;
        /// <summary>
        /// Last IgnitionKey value, 0 by default. 0 with the engine off starts the key animation,
        /// and -1 blanks the panel; other values are only stored.
        /// </summary>
        private int _keyState;
        /// <summary>
        /// Fallback vehicle (database id 0), passed to GetValue when the bus has no
        /// VehicleStaticInfo yet.
        /// </summary>
        VehicleDatabase.UserVehicleHelper userVehicleStaticInfo;
        /// <summary>
        /// Last stop-brake value. It is stored even when hidden so DisplayIndicators can replay it.
        /// </summary>
        private bool isActiveStopBrake;
        /// <summary>
        /// The autonomy display has three digits, so real values above 999 are drawn as 999.
        /// </summary>
        private const float VISUAL_LIMIT_AUTONOMY = 999f;
        protected HDES_TP_VehicleType _descVehicleType;
        /// <summary>
        /// Last ramp status. It is stored even when hidden, then replayed by HandleOnAtlasReady and
        /// DisplayIndicators.
        /// </summary>
        private int currentRampStatus = 0;
        private IContextService contextService;
        private IConfiguration configurationService;
        /// <summary>
        /// Null until the atlas is available. ApplyStatusRamp and
        /// SetUserVehicleSpriteToVehicleTypes do nothing while it is null.
        /// </summary>
        private SpriteAtlas vehiclesScenesAtlas;
        #endregion

        #region Methods
        #region Injects
        /// <summary>
        /// Zenject method injection stores the two services that SetUserVehicleSpriteToVehicleTypes
        /// reads. This must run before that method is first reached.
        /// </summary>
        [Inject]
        public void OnInject(IContextService context, IConfiguration config)
        {
            contextService = context;
            configurationService = config;
        }

        /// <summary>
        /// Callback for the atlas request in InitDict. Both calls here were skipped while the atlas
        /// was null, so they are rerun now that the truck sprite and ramp sprites can be looked up.
        /// </summary>
        private void HandleOnAtlasReady(object _atlas)
        {
            vehiclesScenesAtlas = (SpriteAtlas)_atlas;
            SetUserVehicleSpriteToVehicleTypes(GetValue(DataBusKey.VehicleStaticInfo, userVehicleStaticInfo));
            SetStatusRamp(new DataBusObject(DataBusKey.StatusRamp, currentRampStatus));
        }
        #endregion
        #region Initialization
        /// <summary>
        /// Registers the trailer-brake and opening-box images under their bus keys so base
        /// ApplyOnPanel can toggle them. It then builds vehicleTypes from the fixed groups whose
        /// vehicleImage is assigned, so groups without an image can never be matched.
        /// Dictionary.Add throws on a repeated key; the literal keys here are all distinct.
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();
            if (ObjectUtil.IsNotNull(_descVehicleType.TrailerBrake)) AddSprite(DataBusKey.IsTrailerBrake, _descVehicleType.TrailerBrake);
            if (ObjectUtil.IsNotNull(_descVehicleType.OpenningBox)) AddSprite(DataBusKey.BreakDoor, _descVehicleType.OpenningBox);
            vehicleTypes = new Dictionary<string, AbstractHComponentDescriptor.VehicleGroup>();
            if (ObjectUtil.IsNotNull(_descVehicleType.SnowplowPlow.vehicleImage)) vehicleTypes.Add("SNOWPLOW_WEDGE", _descVehicleType.SnowplowPlow);
            if (ObjectUtil.IsNotNull(_descVehicleType.SnowplowPusher.vehicleImage)) vehicleTypes.Add("SNOWPLOW_SHOVEL", _descVehicleType.SnowplowPusher);
            if (ObjectUtil.IsNotNull(_descVehicleType.MiniBus.vehicleImage)) vehicleTypes.Add("MINIBUS_VOLARE_W6", _descVehicleType.MiniBus);
            if (ObjectUtil.IsNotNull(_descVehicleType.MiniBusVan.vehicleImage)) vehicleTypes.Add("MICROBUS", _descVehicleType.MiniBusVan);
            if (ObjectUtil.IsNotNull(_descVehicleType.RigidUrbanBus.vehicleImage)) vehicleTypes.Add("URBAN_BUS", _descVehicleType.RigidUrbanBus);
            if (ObjectUtil.IsNotNull(_descVehicleType.ArticulatedUrbanBus.vehicleImage)) vehicleTypes.Add("ARTICULATED_URBAN_BUS", _descVehicleType.ArticulatedUrbanBus);
            if (ObjectUtil.IsNotNull(_descVehicleType.BiarticulatedUrbanBus.vehicleImage)) vehicleTypes.Add("BIARTICULATED_URBAN_BUS", _descVehicleType.BiarticulatedUrbanBus);
            if (ObjectUtil.IsNotNull(_descVehicleType.RigidInterurbanBus.vehicleImage)) vehicleTypes.Add("BUS", _descVehicleType.RigidInterurbanBus);
            if (ObjectUtil.IsNotNull(_descVehicleType.RigidInterurbanBusWithTrailer.vehicleImage)) vehicleTypes.Add("LONG_DISTANCE_BUS_TRAILER", _descVehicleType.RigidInterurbanBusWithTrailer);
            // The returned atlas is stored now, and HandleOnAtlasReady stores it again when the
            // callback fires. Code that needs the atlas checks for null in between.
            vehiclesScenesAtlas = _guiService.GetSpriteAtlas("HUD_VehicleDashboardAtlas.spriteatlas", HandleOnAtlasReady);
        }

        /// <summary>
        /// Reads the descriptor first. Every override in this class dereferences _descVehicleType,
        /// so it has to be set before the base call starts any initialization.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descVehicleType = GetComponent<HDES_TP_VehicleType>();
            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// Doors is the only key registered with SubscribeOnWriteValue; every other key uses
        /// SubscribeOnChangeValue. UnsubscribeToBus removes each handler with the matching method,
        /// so a change to one list must be mirrored in the other.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Odometer, SetOdometer);
            databus.SubscribeOnChangeValue(DataBusKey.Autonomy, SetAutonomy);
            databus.SubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, SetTimeTravel);
            databus.SubscribeOnChangeValue(DataBusKey.DistanceTraveled, SetDistanceTraveled);
            databus.SubscribeOnChangeValue(DataBusKey.AverageVelocity, SetAverageVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.FuelConsumption, SetFuelConsumption);
            databus.SubscribeOnChangeValue(DataBusKey.AverageFuelConsumption, SetAverageFuelConsumption);
            databus.SubscribeOnChangeValue(DataBusKey.IsTrailerBrake, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BreakDoor, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FifthWheel, DrawLockSubject);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnWriteValue(DataBusKey.Doors, DrawDoorState);
            databus.SubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetVehicleGraphic);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, IsSufficientMeanSpeed);
            databus.SubscribeOnChangeValue(DataBusKey.SufficientSpeed, IsSufficientSpeed);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.StatusRamp, SetStatusRamp);
            databus.SubscribeOnChangeValue(DataBusKey.StopBrake, SetStatusStopBrake);
        }

        /// <summary>
        /// Mirrors SubscribeToBus handler for handler, with the same subscribe kind per key, so no
        /// callback outlives the panel.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Odometer, SetOdometer);
            databus.UnsubscribeOnChangeValue(DataBusKey.Autonomy, SetAutonomy);
            databus.UnsubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, SetTimeTravel);
            databus.UnsubscribeOnChangeValue(DataBusKey.DistanceTraveled, SetDistanceTraveled);
            databus.UnsubscribeOnChangeValue(DataBusKey.AverageVelocity, SetAverageVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.FuelConsumption, SetFuelConsumption);
            databus.UnsubscribeOnChangeValue(DataBusKey.AverageFuelConsumption, SetAverageFuelConsumption);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsTrailerBrake, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BreakDoor, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.FifthWheel, DrawLockSubject);
            databus.UnsubscribeOnWriteValue(DataBusKey.Doors, DrawDoorState);
            databus.UnsubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetVehicleGraphic);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientMeanSpeed, IsSufficientMeanSpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.SufficientSpeed, IsSufficientSpeed);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.StatusRamp, SetStatusRamp);
            databus.UnsubscribeOnChangeValue(DataBusKey.StopBrake, SetStatusStopBrake);
        }

        /// <summary>
        /// Overrides the base toggling for the keys registered in InitDict. When the gate is open,
        /// non-bus vehicles pass every key to the base, while buses pass everything except trailer
        /// brake and break door, which stay as they were. When the gate is closed, every image
        /// registered under the key is hidden.
        /// </summary>
        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (_isEngineRunning || (_keyState == 0 && !_isEngineRunning))
            {
                if (!_isBus || (_isBus &&
                    (!dataBusObject.Id.Equals(DataBusKey.IsTrailerBrake) &&
                    !dataBusObject.Id.Equals(DataBusKey.BreakDoor))))
                    base.ApplyOnPanel(dataBusObject);
            }
            else
            {
                // Only keys with registered images can be hidden. Other keys are ignored while the
                // gate is closed.
                if (sprites.ContainsKey(dataBusObject.Id))
                {
                    foreach (Image i in sprites[dataBusObject.Id])
                    {
                        SetActive(i, false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs in this order. It loads the default vehicle from database id 0, then tries to set
        /// up the truck sprite (skipped if the atlas is not ready). IsEngineRunning(false) then
        /// redraws: with _keyState still 0 it goes through DisplayIndicators. Finally
        /// ForceDisplayIndicators(false) clears the forced flag and hides every vehicle image until
        /// a later event shows one.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            userVehicleStaticInfo = vehicledb.GetById(0);
            SetUserVehicleSpriteToVehicleTypes(GetValue(DataBusKey.VehicleStaticInfo, userVehicleStaticInfo));
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            ForceDisplayIndicators(false);
        }
        /// <summary>
        /// Gives non-bus vehicles a picture. It needs VEHICLE_TYPE in the exercise parameters and a
        /// loaded atlas. LINQ First throws if no parameter value equals the chosen type. The truck
        /// group is added only when the user's menu key is not already mapped, the last
        /// SetVehicleGraphic did not mark a bus (false before the first call), and the truck image
        /// exists. After the first add the ContainsKey check makes later calls no-ops. The method
        /// ends by redrawing the vehicle graphic.
        /// </summary>
        private void SetUserVehicleSpriteToVehicleTypes(VehicleDatabase.UserVehicleHelper userVehicle)
        {
            string vehicle = string.Empty;
            if (contextService.OriginalExerciseParameteres.TryGetValue("VEHICLE_TYPE", out vehicle) && vehiclesScenesAtlas != null)
            {
                currentUserVehicleInfo = configurationService.OriginalSimParametersDB.GetParamByID("VEHICLE_TYPE").Values.First(x => x.Value.Equals(vehicle));
                if (!vehicleTypes.ContainsKey(userVehicle.MenuKey) && !_isBus && _descVehicleType.TruckSprite.vehicleImage != null)
                {
                    // Sprite name from the icon name. For example, "GP_Truck" becomes
                    // "TP_Truck_icon", and "GP_TruckPeligroso2" also becomes "TP_Truck_icon"
                    // because that suffix is removed before "_icon" is appended.
                    var sprite = currentUserVehicleInfo.Icon.Replace("GP_", "TP_").Replace("Peligroso2", string.Empty) + "_icon";
                    _descVehicleType.TruckSprite.vehicleImage.sprite = vehiclesScenesAtlas.GetSprite(sprite);
                    vehicleTypes.Add(userVehicle.MenuKey, _descVehicleType.TruckSprite);
                    SetVehicleGraphic(new DataBusObject(DataBusKey.VehicleStaticInfo, GetValue(DataBusKey.VehicleStaticInfo, userVehicleStaticInfo)));
                }
            }
        }

        #endregion

        #region Panel methods
        /// <summary>
        /// Stores the key state first, because InitialAnimation and every gate read it. Key 0 with
        /// the engine off starts a two-second forced display, and -1 blanks everything. Any other
        /// value changes only the stored state.
        /// </summary>
        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState = (int)dataBusObject.Value;
            if (_keyState == 0 && !_isEngineRunning)
            {
                coroutineService.StartCoroutine(this, InitialAnimation(2));
            }
            else if (_keyState == -1)
            {
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// Coroutine for the key animation. It lights the forced display, waits the given seconds,
        /// then switches to the normal display. If the key moved to -1 during the wait, it stops
        /// instead so the blanked panel is not lit again.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            if (_keyState == -1)
                yield break;
            DisplayIndicators(false);
        }

        /// <summary>
        /// Key -1 with the engine off is the one case that blanks the panel. Every other
        /// combination redraws through DisplayIndicators, which applies the gates using the new
        /// engine flag.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            if (_keyState == -1 && !_isEngineRunning)
                ForceDisplayIndicators(false);
            else
                DisplayIndicators(false);
        }

        /// <summary>
        /// Normal full redraw. It clears the forced flag first, because every gate below reads it.
        /// The vehicle graphic is drawn before ramp, stop brake and doors, since that call sets
        /// _isBus and the current group they use. Each cached value is zeroed and passed as the
        /// GetValue fallback, and state is the fallback for trailer brake, opening box and fifth
        /// wheel. Every call in this class passes false.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            _isIgnitionKey = false;

            SetVehicleGraphic(new DataBusObject(DataBusKey.VehicleStaticInfo, GetValue(DataBusKey.VehicleStaticInfo, userVehicleStaticInfo)));
            SetStatusRamp(new DataBusObject(DataBusKey.StatusRamp, currentRampStatus));
            SetStatusStopBrake(new DataBusObject(DataBusKey.StopBrake, isActiveStopBrake));
            _odometer = 0f;
            SetOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, _odometer)));
            _autonomy = 0f;
            SetAutonomy(new DataBusObject(DataBusKey.Autonomy, GetValue(DataBusKey.Autonomy, _autonomy)));
            SetDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, 0f)));
            _averageVelocity = 0f;
            SetAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity, GetValue(DataBusKey.AverageVelocity, _averageVelocity)));
            _fuelConsumption = 0f;
            SetFuelConsumption(new DataBusObject(DataBusKey.FuelConsumption, GetValue(DataBusKey.FuelConsumption, _fuelConsumption)));
            _averageFuelConsumption = 0f;
            SetAverageFuelConsumption(new DataBusObject(DataBusKey.AverageFuelConsumption, GetValue(DataBusKey.AverageFuelConsumption, _averageFuelConsumption)));
            _timeTravel = 0f;
            SetTimeTravel(new DataBusObject(DataBusKey.TimeTravelInSeconds, GetValue(DataBusKey.TimeTravelInSeconds, _timeTravel)));
            if (ObjectUtil.IsNotNull(_descVehicleType.TrailerBrake)) SetActive(_descVehicleType.TrailerBrake, GetValue(DataBusKey.IsTrailerBrake, state));
            // On a bus the opening box falls back to false instead of state, matching
            // ApplyOnPanel, which never lets the bus show it.
            if (ObjectUtil.IsNotNull(_descVehicleType.OpenningBox)) SetActive(_descVehicleType.OpenningBox, !_isBus ? GetValue(DataBusKey.BreakDoor, state) : GetValue(DataBusKey.BreakDoor, false));
            DrawLockSubject(new DataBusObject(DataBusKey.FifthWheel, GetValue(DataBusKey.FifthWheel, state)));
            DrawDoorState(new DataBusObject(DataBusKey.Doors, GetValue(DataBusKey.Doors, new bool[0])));
        }

        /// <summary>
        /// Same digit redraw as DisplayIndicators, but it sets the forced flag to state and skips
        /// ramp and stop brake. It hides every vehicle image explicitly. The bus door images are
        /// driven directly with {state, state}, which bypasses DrawDoorState's gate. With true, a
        /// bus shows the front door, the first two group doors and the back door.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            _isIgnitionKey = state;
            SetVehicleGraphic(new DataBusObject(DataBusKey.VehicleStaticInfo, GetValue(DataBusKey.VehicleStaticInfo, userVehicleStaticInfo)));
            _odometer = 0f;
            SetOdometer(new DataBusObject(DataBusKey.Odometer, GetValue(DataBusKey.Odometer, _odometer)));
            _autonomy = 0f;
            SetAutonomy(new DataBusObject(DataBusKey.Autonomy, GetValue(DataBusKey.Autonomy, _autonomy)));
            SetDistanceTraveled(new DataBusObject(DataBusKey.DistanceTraveled, GetValue(DataBusKey.DistanceTraveled, 0f)));
            _averageVelocity = 0f;
            SetAverageVelocity(new DataBusObject(DataBusKey.AverageVelocity, GetValue(DataBusKey.AverageVelocity, _averageVelocity)));
            _fuelConsumption = 0f;
            SetFuelConsumption(new DataBusObject(DataBusKey.FuelConsumption, GetValue(DataBusKey.FuelConsumption, _fuelConsumption)));
            _averageFuelConsumption = 0f;
            SetAverageFuelConsumption(new DataBusObject(DataBusKey.AverageFuelConsumption, GetValue(DataBusKey.AverageFuelConsumption, _averageFuelConsumption)));
            _timeTravel = 0f;
            SetTimeTravel(new DataBusObject(DataBusKey.TimeTravelInSeconds, GetValue(DataBusKey.TimeTravelInSeconds, _timeTravel)));
            if (ObjectUtil.IsNotNull(_descVehicleType.TrailerBrake)) SetActive(_descVehicleType.TrailerBrake, GetValue(DataBusKey.IsTrailerBrake, state));
            if (ObjectUtil.IsNotNull(_descVehicleType.OpenningBox)) SetActive(_descVehicleType.OpenningBox, !_isBus ? GetValue(DataBusKey.BreakDoor, state) : GetValue(DataBusKey.BreakDoor, false));
            // Hides every group image even if SetVehicleGraphic just showed one. Forced display
            // and blanking never show the vehicle picture.
            foreach (AbstractHComponentDescriptor.VehicleGroup vehicleGroup in vehicleTypes.Values) vehicleGroup.vehicleImage.gameObject.SetActive(false);
            DrawLockSubject(new DataBusObject(DataBusKey.FifthWheel, GetValue(DataBusKey.FifthWheel, state)));
            if (ObjectUtil.IsNotNull(_descVehicleType.BusFrontDoor) && ObjectUtil.IsNotNull(_descVehicleType.BusBackDoor))
                ApplyEventOpenDoors(new bool[] { state, state });
        }

        /// <summary>
        /// The fifth-wheel lock is shown only for non-bus vehicles, outside forced display, with
        /// the gate open. Exactly one of the locked and unlocked images is then visible. In every
        /// other case both are hidden and _lockedFifthWheel keeps its old value. The value must be
        /// a bool, or the cast throws.
        /// </summary>
        private void DrawLockSubject(DataBusObject dataBusObject)
        {
            if ((_isEngineRunning || (_keyState == 0 && !_isEngineRunning)) && !_isBus && !_isIgnitionKey)
            {
                _lockedFifthWheel = (bool)dataBusObject.Value;
                if (_lockedFifthWheel)
                {
                    if (ObjectUtil.IsNotNull(_descVehicleType.LockedSubject)) SetActive(_descVehicleType.LockedSubject, true);
                    if (ObjectUtil.IsNotNull(_descVehicleType.UnlockedSubject)) SetActive(_descVehicleType.UnlockedSubject, false);
                }
                else
                {
                    if (ObjectUtil.IsNotNull(_descVehicleType.LockedSubject)) SetActive(_descVehicleType.LockedSubject, false);
                    if (ObjectUtil.IsNotNull(_descVehicleType.UnlockedSubject)) SetActive(_descVehicleType.UnlockedSubject, true);
                }
            }
            else
            {
                if (ObjectUtil.IsNotNull(_descVehicleType.LockedSubject)) SetActive(_descVehicleType.LockedSubject, false);
                if (ObjectUtil.IsNotNull(_descVehicleType.UnlockedSubject)) SetActive(_descVehicleType.UnlockedSubject, false);
            }
        }

        /// <summary>
        /// Non-bool values are ignored. A valid value immediately redraws current fuel consumption,
        /// so the display switches between the real value and the placeholder at once.
        /// </summary>
        private void IsSufficientSpeed(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is bool)
            {
                _sufficientSpeed = (bool)dataBusObject.Value;
                SetFuelConsumption(new DataBusObject(DataBusKey.FuelConsumption, GetValue(DataBusKey.FuelConsumption, _fuelConsumption)));
            }
        }

        /// <summary>
        /// Stores the flag only. Autonomy and average fuel consumption switch between real and
        /// placeholder digits on their next update, not now.
        /// </summary>
        private void IsSufficientMeanSpeed(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is bool)
            {
                _sufficientMeanSpeed = (bool)dataBusObject.Value;
            }
        }

        /// <summary>
        /// The stop-brake image is shown only for buses, outside forced display, with the gate
        /// open. Otherwise it is hidden, but the value is still cached for DisplayIndicators to
        /// replay.
        /// </summary>
        private void SetStatusStopBrake(DataBusObject dataBusObject)
        {
            isActiveStopBrake = (bool)dataBusObject.Value;
            if ((_isEngineRunning || (_keyState == 0 && !_isEngineRunning)) &&
                _isBus && !_isIgnitionKey)
            {
                ApplyStatusStopBrake(isActiveStopBrake);
            }
            else
            {
                ApplyStatusStopBrake(false);
            }
        }

        /// <summary>
        /// Drives the FrontWheel image of the current vehicle group, so the image follows whichever
        /// vehicle SetVehicleGraphic matched last.
        /// </summary>
        private void ApplyStatusStopBrake(bool status)
        {
            if (ObjectUtil.IsNotNull(_currentVechicleGroup.FrontWheel)) SetActive(_currentVechicleGroup.FrontWheel, status);
        }

        /// <summary>
        /// Same gating as the stop brake. When the gate is closed, -1 is passed, which
        /// ApplyStatusRamp's default case turns into hiding the ramp.
        /// </summary>
        private void SetStatusRamp(DataBusObject dataBusObject)
        {
            currentRampStatus = (int)dataBusObject.Value;
            if ((_isEngineRunning || (_keyState == 0 && !_isEngineRunning)) &&
                _isBus && !_isIgnitionKey)
            {
                ApplyStatusRamp(currentRampStatus);
            }
            else
            {
                ApplyStatusRamp(-1);
            }
        }

        /// <summary>
        /// Returns early while the ramp image or atlas is missing; HandleOnAtlasReady replays the
        /// cached status later. Statuses 1, 2 and 3 each load a ramp sprite and show it. Status 4
        /// leaves the ramp exactly as it was. Any other value, including 0 and -1, hides it.
        /// </summary>
        private void ApplyStatusRamp(int status)
        {
            if (ObjectUtil.IsNull(_currentVechicleGroup.Ramp) ||
                ObjectUtil.IsNull(vehiclesScenesAtlas))
                return;

            switch (status)
            {
                case 1:
                    _currentVechicleGroup.Ramp.sprite = vehiclesScenesAtlas.GetSprite("TP_RampGoingDown");
                    SetActive(_currentVechicleGroup.Ramp, true);
                    break;
                case 2:
                    _currentVechicleGroup.Ramp.sprite = vehiclesScenesAtlas.GetSprite("TP_RampUnfolded");
                    SetActive(_currentVechicleGroup.Ramp, true);
                    break;
                case 3:
                    _currentVechicleGroup.Ramp.sprite = vehiclesScenesAtlas.GetSprite("TP_RampGoingUp");
                    SetActive(_currentVechicleGroup.Ramp, true);
                    break;
                case 4:
                    break;
                default:
                    SetActive(_currentVechicleGroup.Ramp, false);
                    break;
            }
        }

        /// <summary>
        /// Nothing happens unless both bus door images exist. With the gate open on a bus, the
        /// bus's bool[] is applied; the cast throws on any other type. Otherwise an empty array
        /// closes every door image.
        /// </summary>
        private void DrawDoorState(DataBusObject dataBusObject)
        {
            if (ObjectUtil.IsNotNull(_descVehicleType.BusFrontDoor) && ObjectUtil.IsNotNull(_descVehicleType.BusBackDoor))
            {
                if ((_isEngineRunning || (_keyState == 0 && !_isEngineRunning)) && _isBus && !_isIgnitionKey)
                {
                    ApplyEventOpenDoors((bool[])dataBusObject.Value);
                }
                else
                {
                    ApplyEventOpenDoors(new bool[0]);
                }
            }
        }

        /// <summary>
        /// state[0] drives the front-door image. Each group door i takes state[i], or false when
        /// state is shorter than the door list; entries beyond the door list are ignored. The
        /// back-door image is on if any index from 1 up is true. For example, {false, true, false}
        /// hides the front door, shows door 1 and shows the back door. Non-bus vehicles hide both
        /// bus door images.
        /// </summary>
        private void ApplyEventOpenDoors(bool[] state)
        {
            if (_isBus)
            {
                if (state.Length != 0) SetActive(_descVehicleType.BusFrontDoor, state[0]);
                else SetActive(_descVehicleType.BusFrontDoor, false);
                bool applyBackDoor = false;
                for (int i = 0; i < _currentVechicleGroup.vehicleDoors.Length; i++)
                {
                    if (i >= state.Length) SetActive(_currentVechicleGroup.vehicleDoors[i], false);
                    else
                    {
                        SetActive(_currentVechicleGroup.vehicleDoors[i], state[i]);
                        if (i > 0 && state[i]) applyBackDoor = true;
                    }
                }
                SetActive(_descVehicleType.BusBackDoor, applyBackDoor);
            }
            else
            {
                SetActive(_descVehicleType.BusFrontDoor, false);
                SetActive(_descVehicleType.BusBackDoor, false);
            }
        }
        /// <summary>
        /// Values that are not a UserVehicleHelper are ignored. It sets _isBus, then walks every
        /// mapped key. The matching group becomes current and is shown only with the engine running
        /// outside forced display, and then its doors are redrawn. Every other group is hidden. If
        /// no key matches, all images are hidden and the current group keeps its previous value.
        /// </summary>
        private void SetVehicleGraphic(DataBusObject dataBusObject)
        {
            if (dataBusObject.Value is VehicleDatabase.UserVehicleHelper)
            {
                var userVehicle = dataBusObject.Value as VehicleDatabase.UserVehicleHelper;
                _isBus = userVehicle.IsBus();
                foreach(string menuKey in vehicleTypes.Keys)
                {
                    if (userVehicle.MenuKey == menuKey)
                    {
                        _currentVechicleGroup = vehicleTypes[userVehicle.MenuKey];
                        if (_isEngineRunning && !_isIgnitionKey)
                        {
                            vehicleTypes[userVehicle.MenuKey].vehicleImage.gameObject.SetActive(true);
                            DrawDoorState(new DataBusObject(DataBusKey.Doors, GetValue(DataBusKey.Doors, new bool[0])));
                        }
                        else vehicleTypes[userVehicle.MenuKey].vehicleImage.gameObject.SetActive(false);
                    }
                    else vehicleTypes[menuKey].vehicleImage.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// With sufficient mean speed, the real value is drawn, clamped to 999; for example, 1250
        /// shows 999. Without it and with the gate open, every digit place lights index 0 and the
        /// unit label is forced on. SetKilometer would hide the label for a value of 0, so the
        /// placeholder does not go through it. With the gate closed, the display is cleared.
        /// </summary>
        private void SetAutonomy(DataBusObject data)
        {
            _autonomy = data.Id.Equals(DataBusKey.Autonomy) ? (float)data.Value : _autonomy;
            if (_sufficientMeanSpeed)
                if (_autonomy > VISUAL_LIMIT_AUTONOMY) SetKilometer(_descVehicleType.Autonomy, VISUAL_LIMIT_AUTONOMY);
                else SetKilometer(_descVehicleType.Autonomy, _autonomy);
            else
            {
                if ((_isEngineRunning || _isIgnitionKey) || (_keyState == 0 && !_isEngineRunning))
                {
                    int num = 0;
                    if (_descVehicleType.Autonomy.KilometerUnit != null) SetActive(_descVehicleType.Autonomy.KilometerUnit, true);
                    for (int i = 0; i < _descVehicleType.Autonomy.NumbersHundred.Length; i++)
                    {
                        SetActive(_descVehicleType.Autonomy.NumbersHundred[i], i == num);
                    }
                    for (int i = 0; i < _descVehicleType.Autonomy.NumbersTen.Length; i++)
                    {
                        SetActive(_descVehicleType.Autonomy.NumbersTen[i], i == num);
                    }
                    for (int i = 0; i < _descVehicleType.Autonomy.NumbersUnit.Length; i++)
                    {
                        SetActive(_descVehicleType.Autonomy.NumbersUnit[i], i == num);
                    }
                }
                else
                {
                    ShutOffKilometer(_descVehicleType.Autonomy);
                }
            }
        }

        private void SetDistanceTraveled(DataBusObject data)
        {
            _distanceTraveled = data.Id.Equals(DataBusKey.DistanceTraveled) ? (float)data.Value : _distanceTraveled;
            SetKilometer(_descVehicleType.DistanceTraveled, _distanceTraveled);
        }

        private void SetOdometer(DataBusObject data)
        {
            _odometer = data.Id.Equals(DataBusKey.Odometer) ? (float)data.Value : _odometer;
            SetExtendedKilometer(_descVehicleType.Odometer, _odometer);
        }

        private void SetAverageVelocity(DataBusObject data)
        {
            _averageVelocity = data.Id.Equals(DataBusKey.AverageVelocity) ? (float)data.Value : _averageVelocity;
            SetKilometer(_descVehicleType.AverageDistance, _averageVelocity);
        }

        /// <summary>
        /// With sufficient speed, the real value is drawn through the LedLitres overload.
        /// Otherwise, with the gate open, the decimal point is hidden and index 10 is selected in
        /// every digit array. Only an eleventh image, where an array has one, is lit; arrays of ten
        /// images or fewer go fully dark. With the gate closed, every part is cleared.
        /// </summary>
        private void SetFuelConsumption(DataBusObject data)
        {
            _fuelConsumption = data.Id.Equals(DataBusKey.FuelConsumption) ? (float)data.Value : _fuelConsumption;

            if (_sufficientSpeed)
                SetFuelConsumption(_descVehicleType.CurrentFuelConsumption, _fuelConsumption);
            else
            {
                if (_isEngineRunning || _isIgnitionKey || (_keyState == 0 && !_isEngineRunning))
                {
                    int num = 10;
                    if (ObjectUtil.IsNotNull(_descVehicleType.CurrentFuelConsumption.DecimalPoint)) SetActive(_descVehicleType.CurrentFuelConsumption.DecimalPoint, false);
                    for (int i = 0; i < _descVehicleType.CurrentFuelConsumption.NumbersUnit.Length; i++)
                    {
                        SetActive(_descVehicleType.CurrentFuelConsumption.NumbersUnit[i], i == num);
                    }
                    for (int i = 0; i < _descVehicleType.CurrentFuelConsumption.NumbersTen.Length; i++)
                    {
                        SetActive(_descVehicleType.CurrentFuelConsumption.NumbersTen[i], i == num);
                    }
                    for (int i = 0; i < _descVehicleType.CurrentFuelConsumption.NumbersHundred.Length; i++)
                    {
                        SetActive(_descVehicleType.CurrentFuelConsumption.NumbersHundred[i], i == num);
                    }
                    for (int i = 0; i < _descVehicleType.CurrentFuelConsumption.NumbersDecimal.Length; i++)
                    {
                        SetActive(_descVehicleType.CurrentFuelConsumption.NumbersDecimal[i], i == num);
                    }
                }
                else
                {
                    ShutOffLitresKilometer(_descVehicleType.CurrentFuelConsumption);
                }
            }
        }

        /// <summary>
        /// Average-consumption counterpart, gated by mean speed rather than current speed. Its
        /// placeholder differs: the decimal point is on and index 0 is lit in unit, ten, hundred
        /// and decimal places.
        /// </summary>
        private void SetAverageFuelConsumption(DataBusObject data)
        {
            _averageFuelConsumption = data.Id.Equals(DataBusKey.AverageFuelConsumption) ? (float)data.Value : _averageFuelConsumption;

            if (_sufficientMeanSpeed)
                SetFuelConsumption(_descVehicleType.AverageFuelConsumption, _averageFuelConsumption);
            else
            {
                if (_isEngineRunning || _isIgnitionKey || (_keyState == 0 && !_isEngineRunning))
                {
                    int num = 0;
                    if (ObjectUtil.IsNotNull(_descVehicleType.AverageFuelConsumption.DecimalPoint)) SetActive(_descVehicleType.AverageFuelConsumption.DecimalPoint, true);
                    for (int i = 0; i < _descVehicleType.AverageFuelConsumption.NumbersUnit.Length; i++)
                    {
                        SetActive(_descVehicleType.AverageFuelConsumption.NumbersUnit[i], i == num);
                    }
                    for (int i = 0; i < _descVehicleType.AverageFuelConsumption.NumbersTen.Length; i++)
                    {
                        SetActive(_descVehicleType.AverageFuelConsumption.NumbersTen[i], i == num);
                    }
                    for (int i = 0; i < _descVehicleType.AverageFuelConsumption.NumbersHundred.Length; i++)
                    {
                        SetActive(_descVehicleType.AverageFuelConsumption.NumbersHundred[i], i == num);
                    }
                    for (int i = 0; i < _descVehicleType.AverageFuelConsumption.NumbersDecimal.Length; i++)
                    {
                        SetActive(_descVehicleType.AverageFuelConsumption.NumbersDecimal[i], i == num);
                    }
                }
                else
                {
                    ShutOffLitresKilometer(_descVehicleType.AverageFuelConsumption);
                }
            }
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Draws the truncated absolute value as three digits. For example, 305.7 becomes 305,
        /// giving hundred 3, ten 0, unit 5. Values of 1000 or more wrap, so 1234 shows 234. The
        /// unit label is on only for values above 0, so -42 shows 042 with the label hidden. With
        /// the gate closed, everything is cleared.
        /// </summary>
        private void SetKilometer(AbstractHComponentDescriptor.LedKilometer ledKilometer, float kilometer)
        {
            if ((_isEngineRunning || _isIgnitionKey) || (_keyState == 0 && !_isEngineRunning))
            {
                int imageIndexUnitNum = Math.Abs((int)kilometer) % 10;
                int remainingKilometers = (Math.Abs((int)kilometer)) / 10;
                int imageIndexTenNum = Math.Abs(remainingKilometers) % 10;
                remainingKilometers = (Math.Abs(remainingKilometers)) / 10;
                int imageIndexHundredNum = Math.Abs(remainingKilometers) % 10;
                if (ledKilometer.KilometerUnit != null) SetActive(ledKilometer.KilometerUnit, kilometer > 0);
                for (int i = 0; i < ledKilometer.NumbersHundred.Length; i++)
                {
                    SetActive(ledKilometer.NumbersHundred[i], i == imageIndexHundredNum);
                }
                for (int i = 0; i < ledKilometer.NumbersTen.Length; i++)
                {
                    SetActive(ledKilometer.NumbersTen[i], i == imageIndexTenNum);
                }
                for (int i = 0; i < ledKilometer.NumbersUnit.Length; i++)
                {
                    SetActive(ledKilometer.NumbersUnit[i], i == imageIndexUnitNum);
                }
            }
            else
            {
                ShutOffKilometer(ledKilometer);
            }
        }

        /// <summary>
        /// Seven-digit version of SetKilometer, with no unit label. For example, 1234567 gives
        /// million 1, hundred-thousand 2, ten-thousand 3, thousand 4, hundred 5, ten 6, unit 7.
        /// Values of ten million or more wrap to their last seven digits.
        /// </summary>
        private void SetExtendedKilometer(AbstractHComponentDescriptor.LedExtendedKilometer ledKilometer, float kilometer)
        {
            if ((_isEngineRunning || _isIgnitionKey) || (_keyState == 0 && !_isEngineRunning))
            {
                int imageIndexUnitNum = Math.Abs((int)kilometer) % 10;
                int remainingKilometers = (Math.Abs((int)kilometer)) / 10;
                int imageIndexTenNum = Math.Abs(remainingKilometers) % 10;
                remainingKilometers = (Math.Abs(remainingKilometers)) / 10;
                int imageIndexHundredNum = Math.Abs(remainingKilometers) % 10;
                remainingKilometers = (Math.Abs(remainingKilometers)) / 10;
                int imageIndexUnitThousandNum = Math.Abs(remainingKilometers) % 10;
                remainingKilometers = (Math.Abs(remainingKilometers)) / 10;
                int imageIndexTenThousandNum = Math.Abs(remainingKilometers) % 10;
                remainingKilometers = (Math.Abs(remainingKilometers)) / 10;
                int imageIndexHundredThousandNum = Math.Abs(remainingKilometers) % 10;
                remainingKilometers = (Math.Abs(remainingKilometers)) / 10;
                int imageIndexMillionNum = Math.Abs(remainingKilometers) % 10;
                for (int i = 0; i < ledKilometer.NumbersUnit.Length; i++) SetActive(ledKilometer.NumbersUnit[i], i == imageIndexUnitNum);
                for (int i = 0; i < ledKilometer.NumbersTen.Length; i++) SetActive(ledKilometer.NumbersTen[i], i == imageIndexTenNum);
                for (int i = 0; i < ledKilometer.NumbersHundred.Length; i++) SetActive(ledKilometer.NumbersHundred[i], i == imageIndexHundredNum);
                for (int i = 0; i < ledKilometer.NumbersUnitThousand.Length; i++) SetActive(ledKilometer.NumbersUnitThousand[i], i == imageIndexUnitThousandNum);
                for (int i = 0; i < ledKilometer.NumbersTenThousand.Length; i++) SetActive(ledKilometer.NumbersTenThousand[i], i == imageIndexTenThousandNum);
                for (int i = 0; i < ledKilometer.NumbersHundredThousand.Length; i++) SetActive(ledKilometer.NumbersHundredThousand[i], i == imageIndexHundredThousandNum);
                for (int i = 0; i < ledKilometer.NumbersMillion.Length; i++) SetActive(ledKilometer.NumbersMillion[i], i == imageIndexMillionNum);
            }
            else
            {
                ShutOffExtendedKilometer(ledKilometer);
            }
        }

        /// <summary>
        /// Hides the unit label and all three digit places, regardless of the current gate.
        /// </summary>
        private void ShutOffKilometer(AbstractHComponentDescriptor.LedKilometer ledKilometer)
        {
            if (ledKilometer.KilometerUnit != null) SetActive(ledKilometer.KilometerUnit, false);
            foreach (Image image in ledKilometer.NumbersHundred)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledKilometer.NumbersTen)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledKilometer.NumbersUnit)
            {
                SetActive(image, false);
            }
        }

        /// <summary>
        /// Hides all seven digit places of the extended display, regardless of the current gate.
        /// </summary>
        private void ShutOffExtendedKilometer(AbstractHComponentDescriptor.LedExtendedKilometer ledKilometer)
        {
            foreach (Image image in ledKilometer.NumbersHundred)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledKilometer.NumbersTen)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledKilometer.NumbersUnit)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledKilometer.NumbersHundredThousand)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledKilometer.NumbersTenThousand)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledKilometer.NumbersUnitThousand)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledKilometer.NumbersMillion)
            {
                SetActive(image, false);
            }
        }

        /// <summary>
        /// Draws a litres value as hundreds, tens, units and one decimal. For example, 12.37 gives
        /// unit 2 (from 2.37), ten 1, hundred 0 and decimal 3, so it reads 012.3. The hundreds
        /// index is the full quotient, not taken modulo 10, so 1000 or more selects index 10 or
        /// higher. The decimal uses the signed value, so negatives give a negative index and no
        /// decimal image lights. The decimal point shows only above 0.
        /// </summary>
        private void SetFuelConsumption(AbstractHComponentDescriptor.LedLitres ledLitres, float fuelConsumption)
        {
            if ((_isEngineRunning || _isIgnitionKey) || (_keyState == 0 && !_isEngineRunning))
            {
                int imageUnitNum = (int)(Math.Abs(fuelConsumption) % 10);
                int imageHundredNum = (int)(Math.Abs(fuelConsumption) / 10);
                int imageTenNum = Math.Abs(imageHundredNum) % 10;
                imageHundredNum = Math.Abs(imageHundredNum) / 10;
                int imageDecimalNum = (int)((fuelConsumption - (int)fuelConsumption) * 10);
                if (ObjectUtil.IsNotNull(ledLitres.DecimalPoint)) SetActive(ledLitres.DecimalPoint, fuelConsumption > 0);
                for (int i = 0; i < ledLitres.NumbersUnit.Length; i++)
                {
                    SetActive(ledLitres.NumbersUnit[i], i == imageUnitNum);
                }
                for (int i = 0; i < ledLitres.NumbersTen.Length; i++)
                {
                    SetActive(ledLitres.NumbersTen[i], i == imageTenNum);
                }
                for (int i = 0; i < ledLitres.NumbersHundred.Length; i++)
                {
                    SetActive(ledLitres.NumbersHundred[i], i == imageHundredNum);
                }
                for (int i = 0; i < ledLitres.NumbersDecimal.Length; i++)
                {
                    SetActive(ledLitres.NumbersDecimal[i], i == imageDecimalNum);
                }
            }
            else
            {
                ShutOffLitresKilometer(ledLitres);
            }
        }

        /// <summary>
        /// Clears only the decimal point, unit and decimal digits, leaving tens and hundreds as
        /// they were.
        /// </summary>
        private void ShutOffLitres(AbstractHComponentDescriptor.LedLitres ledLitres)
        {
            if (ObjectUtil.IsNotNull(ledLitres.DecimalPoint)) SetActive(ledLitres.DecimalPoint, false);
            foreach (Image image in ledLitres.NumbersUnit)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledLitres.NumbersDecimal)
            {
                SetActive(image, false);
            }
        }

        /// <summary>
        /// Clears the decimal point and all four digit arrays of a litres display. Every shut-off
        /// branch in this class uses it.
        /// </summary>
        private void ShutOffLitresKilometer(AbstractHComponentDescriptor.LedLitres ledLitres)
        {
            if (ObjectUtil.IsNotNull(ledLitres.DecimalPoint)) SetActive(ledLitres.DecimalPoint, false);
            foreach (Image image in ledLitres.NumbersUnit)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledLitres.NumbersTen)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledLitres.NumbersHundred)
            {
                SetActive(image, false);
            }
            foreach (Image image in ledLitres.NumbersDecimal)
            {
                SetActive(image, false);
            }
        }

        /// <summary>
        /// Caches the travel time in seconds and redraws it through the float overload.
        /// </summary>
        private void SetTimeTravel(DataBusObject data)
        {
            _timeTravel = data.Id.Equals(DataBusKey.TimeTravelInSeconds) ? (float)data.Value : _timeTravel;
            SetTimeTravel(_timeTravel);
        }

        /// <summary>
        /// Unlike the other displays, every array and image here is null-checked. TimeUtils returns
        /// four digit strings, and an image is lit only when its index written in decimal equals
        /// the matching string. The hour arrays match their names, while the fourth out value
        /// (tenMinImageIndex) selects in NumbersUnitMinute and the third (unitMinImageIndex)
        /// selects in NumbersTenMinute. With the gate closed, the separator and every digit are
        /// hidden.
        /// </summary>
        private void SetTimeTravel(float timeInSeconds)
        {
            string tenBtwImageIndex,
                   unitBtwImageIndex,
                   unitMinImageIndex,
                   tenMinImageIndex = string.Empty;

            // Same gate as the digit displays: the engine is running, forced display is on, or the
            // key state is 0.
            if ((_isEngineRunning || _isIgnitionKey) || (_keyState == 0 && !_isEngineRunning))
            {
                TimeUtils.GetSpritesNameForTimeAsHHMM(timeInSeconds, out tenBtwImageIndex, out unitBtwImageIndex, out unitMinImageIndex, out tenMinImageIndex);

                // The hour-minute separator is lit whenever the time is drawn and hidden together
                // with the digits.
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.HourMinutePoints)) SetActive(_descVehicleType.TimeTravel.HourMinutePoints, true);

                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersUnitMinute))
                {
                    for (int i = 0; i < _descVehicleType.TimeTravel.NumbersUnitMinute.Length; i++)
                    {
                        if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersUnitMinute[i])) SetActive(_descVehicleType.TimeTravel.NumbersUnitMinute[i], i.ToString() == tenMinImageIndex);
                    }
                }
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersTenMinute))
                {
                    for (int i = 0; i < _descVehicleType.TimeTravel.NumbersTenMinute.Length; i++)
                    {
                        if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersTenMinute[i])) SetActive(_descVehicleType.TimeTravel.NumbersTenMinute[i], i.ToString() == unitMinImageIndex);
                    }
                }
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersUnitHour))
                {
                    for (int i = 0; i < _descVehicleType.TimeTravel.NumbersUnitHour.Length; i++)
                    {
                        if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersUnitHour[i])) SetActive(_descVehicleType.TimeTravel.NumbersUnitHour[i], i.ToString() == unitBtwImageIndex);
                    }

                }
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersTenHour))
                {
                    for (int i = 0; i < _descVehicleType.TimeTravel.NumbersTenHour.Length; i++)
                    {
                        if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersTenHour[i])) SetActive(_descVehicleType.TimeTravel.NumbersTenHour[i], i.ToString() == tenBtwImageIndex);
                    }
                }
            }
            else
            {
                // Blanking clears the separator and every non-null digit image, leaving no stale
                // time on the dark panel.
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.HourMinutePoints)) SetActive(_descVehicleType.TimeTravel.HourMinutePoints, false);
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersUnitMinute)) foreach (Image image in _descVehicleType.TimeTravel.NumbersUnitMinute)
                {
                    if (ObjectUtil.IsNotNull(image)) SetActive(image, false);
                }
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersTenMinute)) foreach (Image image in _descVehicleType.TimeTravel.NumbersTenMinute)
                {
                    if (ObjectUtil.IsNotNull(image)) SetActive(image, false);
                }
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersUnitHour)) foreach (Image image in _descVehicleType.TimeTravel.NumbersUnitHour)
                {
                    if (ObjectUtil.IsNotNull(image)) SetActive(image, false);
                }
                if (ObjectUtil.IsNotNull(_descVehicleType.TimeTravel.NumbersTenHour)) foreach (Image image in _descVehicleType.TimeTravel.NumbersTenHour)
                {
                    if (ObjectUtil.IsNotNull(image)) SetActive(image, false);
                }
            }
        }

        #endregion

        #endregion
    }
}
