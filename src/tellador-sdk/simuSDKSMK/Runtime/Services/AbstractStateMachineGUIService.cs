/*
 * Drives a Unity HUD as a screen-and-popup state machine spread over one or more monitor panels.
 * Subclasses supply hooks such as ConfigureStateMachine and the initial screen.
 * GlobalInitialization runs PreInitialization first. That step loads the HUD position asset, reads
 * the monitor and GUI manager configs into registries, and builds the popup stack. Once the camera
 * service is ready, it creates the monitor panels. Initialize then caches HUD element prefabs, and
 * a coroutine reports readiness through a callback. Screen changes go through ChangeScreen and
 * ResolveScreenChange, and popups through a stack. Both share m_currentScreen, currentPopup,
 * m_signalCallback and the Monitors list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TellaDor.DI;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using TellaDor.Configuration;
using TellaDor.HUD;
using System.Xml.XPath;
using TellaDor.Exceptions;
using Zenject;
using TellaDor.Log;
using TellaDor.Services.VR;
using Rewired.UI.ControlMapper;
using Rewired;

namespace TellaDor.Services
{
    /// <summary>
    /// Abstract base: the state machine setup, initial and null screens, root object, message
    /// handling, default popup key and disposal are left to subclasses, while everything else here
    /// is shared.
    /// </summary>
    public abstract class AbstractStateMachineGUIService : SMKBehaviour, IGUIService
    {
        #region injected services references
        /// <summary>
        /// These private injected fields sit beside the protected _configuration and _container.
        /// PreInitialization, GetConfiguration, CalculateMonitors and AddInputModule read these
        /// private ones, and monitor prefabs are instantiated through this container.
        /// </summary>
        [Inject] private IConfiguration configuration;
        [Inject] private DiContainer container;
        #endregion injected services references

        /// <summary>
        /// Once a scene GUI has been subscribed and ObjectUtil.IsNotNull accepts it, its container
        /// is used, otherwise the injected _container. CreateHUDElement injects new widgets through
        /// this property.
        /// </summary>
        public DiContainer Container
        {
            get { return ObjectUtil.IsNotNull( sceneGUI ) ? sceneGUI.Container : _container; }
        }
        /// <summary>
        /// Replaces any earlier scene GUI. Passing null makes Container fall back to _container.
        /// </summary>
        public void SubscribeSceneGUI( ISceneGUIService sceneGuiService ) { sceneGUI = sceneGuiService; }


        #region fields

        /// <summary>
        /// Filled by ParseMonitorsConfig; its entries are copied into monitorsConfiguration by id.
        /// </summary>
        private HMonitorContainer monitorDB;
        [HideInInspector]
        public Sprite m_ApplicationLogo;

        #endregion fields

        #region injected services references
        [Inject] protected IEventHUB _eventHUB;
        [Inject] protected IConfiguration _configuration;
        [Inject] protected DiContainer _container;
        [Inject] protected IBundleService _bundleService;
        [Inject] protected IInputService input;
        [Inject] protected IGlobalCameraService globalCameraService;
        [Inject] protected IGlobalVRService globalVrService;
        [Inject] private ILocalizationService localization;

        /// <summary>
        /// The same action id must be passed to SubscribeButtonPressed in OnInputReady and to
        /// UnsubscribeButtonPressed in OnDisable so that the handler can be removed.
        /// </summary>
        private const int actionMonitorSettings = 151;


        #endregion injected services references

        #region protected variables

        /// <summary>
        /// Assigned in the field initializer, so it is available before Awake or any injection
        /// runs.
        /// </summary>
        protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        /// <summary>
        /// Set in PreInitialization; its hudPositions count drives numMonitors and the canvas
        /// reference width.
        /// </summary>
        private HudScreenConfiguration _hudScreenConfiguration;
        /// <summary>
        /// The default of 4 is overwritten in PreInitialization before ParseMonitorsConfig passes
        /// numMonitors to the monitor config loader.
        /// </summary>
        protected int m_numMonitors = 4;
        /// <summary>
        /// CalculateMonitors appends one entry per HUD position and sets Id to the loop index, so
        /// when the list starts empty, list index and Id match. GetMonitor, PositionateInMonitor
        /// and the configuration methods index it directly.
        /// </summary>
        protected List<HUDMonitor> Monitors = new List<HUDMonitor>();

        /// <summary>
        /// HUD element GameObject mapped by its type
        /// </summary>
        [Inject( Id = "typeHudElements" )]
        protected List<Param> _typeHudElementMap;

        /// <summary>
        /// Created in InitGUISpriteAtlas; GetSpriteAtlas asks it only for keys not yet in
        /// spriteAtlasRegistry.
        /// </summary>
        protected SMKSpriteAtlasManager smkSpriteAtlas;

        protected bool enableMouse = false;

        /// <summary>
        /// Set only through SubscribeSceneGUI and read by the Container property.
        /// </summary>
        private ISceneGUIService sceneGUI;

        #endregion protected variables

        #region services implementation

        public IEventHUB EventHUB { get { return _eventHUB; } }

        public IConfiguration Configuration { get { return _configuration; } }

        /// <summary>
        /// Uses the runtime type, so it reports the concrete subclass name rather than this base
        /// class.
        /// </summary>
        public string ServiceName { get { return this.GetType().ToString(); } }

        public IBundleService BundleService { get { return _bundleService; } }

        /// <summary>
        /// Set to true only at the end of BundleServiceOnLoad; WaitUntilHudElementCacheIsReady
        /// polls it.
        /// </summary>
        private bool HUDElementsCacheReady;
        /// <summary>
        /// Keys are HUD type names and values the loaded prefab objects; several types can point to
        /// the same prefab.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> _TypeHudElementsCache;

        /// <summary>
        /// HUDElements prefab cache where the key is the name of the prefab
        /// GameObject mapped to its related HUD type/s
        /// </summary>
        public Dictionary<string, UnityEngine.Object> TypeHudElementsCache
        {
            get { return _TypeHudElementsCache; }
            private set { this._TypeHudElementsCache = value; }
        }

        /// <summary>
        /// Maps a prefab name (the path up to its first '.') to the HUD type keys that use it;
        /// built by CacheTypeHudElements and read by BundleServiceOnLoad.
        /// </summary>
        private Dictionary<string, List<string>> _PrefabNameToType;

        private Dictionary<string, string> _DescriptorToComponent;

        /// <summary>
        /// Descriptor to component.
        /// </summary>
        /// <value>The descriptor to component map.</value>
        public Dictionary<string, string> DescriptorToComponent
        {
            get { return _DescriptorToComponent; }
            private set { _DescriptorToComponent = value; }
        }

        /// <summary>
        /// Written by InitializationCallback with the result passed to it.
        /// </summary>
        protected bool _IsServiceReady;
        /// <summary>
        /// is Service Initialized
        /// </summary>
        public bool IsServiceReady { get { return this._IsServiceReady; } }

        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;
        #endregion services implementation

        public int numMonitors { get { return m_numMonitors; } set { m_numMonitors = value; } }

        /// <summary>
        /// Toggles the GameObject of every monitor created so far; it has no effect before
        /// CalculateMonitors has run.
        /// </summary>
        public void EnableMonitors(Boolean enable)
        {
            foreach (HUDMonitor monitor in Monitors)
            {
                monitor.gameObject.SetActive(enable);
            }
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so changes made by callers affect Monitors.
        /// </summary>
        public List<HUDMonitor> GetMonitors
        {
            get
            {
                return Monitors;
            }
        }

        /// <summary>
        /// Assigned in CalculateMonitors to the monitor whose HUD position is Main; it stays null
        /// if no position is Main, and SetMonitorBackgrounds then treats every monitor as
        /// secondary.
        /// </summary>
        protected HUDMonitor m_MainMonitor;

        #region services implementation

        /// <summary>
        /// Only the first screen of the current proxy is exposed; a proxy with an empty screens
        /// array would throw here.
        /// </summary>
        public IHScreen CurrentScreen
        {
            get
            {
                if (m_currentScreen != null)
                {
                    return m_currentScreen.screens[0];
                }
                return null;
            }
        }

        protected Dictionary<string, string> m_defaultParameters;
        public Dictionary<string, string> DefaultParameters { get { return m_defaultParameters; } set { m_defaultParameters = value; } }

        /// <summary>
        /// Exposes the guard set by the last accepted ChangeScreen call, or null if none was given.
        /// </summary>
        public Func<string, bool> CurrentScreenCallback { get { return m_signalCallback; } }

        #endregion services implementation

        /// <summary>
        /// Don't delete it - don't empty it!!!
        /// </summary>
        public void EnableMouse(bool active)
        {

        }

        /// <summary>
        /// Each monitor created by CalculateMonitors is placed at this camera's position.
        /// </summary>
        public Camera HUDMainCamera;

        /// <summary>
        /// CalculateMonitors uses mdMonitorPrefab when the camera service reports multi-display,
        /// and oldMonitorPrefab otherwise.
        /// </summary>
        public GameObject mdMonitorPrefab;
        public GameObject oldMonitorPrefab;

        /// <summary>
        /// Called from PreInitialization after the screen, popup and animation registries, the
        /// sprite atlas manager and the popup stack exist, so implementations can rely on them.
        /// </summary>
        public abstract void ConfigureStateMachine();

        protected ProxyScreen m_currentScreen;
        /// <summary>
        /// Screen ids from the GUI manager XML mapped to their proxies; ResolveScreenChange indexes
        /// it directly.
        /// </summary>
        protected Dictionary<string, ProxyScreen> screenRegistry;
        protected Dictionary<string, SpriteAtlas> spriteAtlasRegistry;
        /// <summary>
        /// Popup ids from the GUI manager XML mapped to their proxies; ShowPopup indexes it by
        /// prefab key.
        /// </summary>
        protected Dictionary<string, ProxyPopup> popupRegistry;
        protected Dictionary<string, IAnimDefinition> animDefinitions;

        /// <summary>
        /// Monitor entries from the monitor config keyed by their id string;
        /// resetConfigurationMonitor looks them up by monitor index, such as "0" or "1".
        /// </summary>
        protected Dictionary<string, HMonitor> monitorsConfiguration;

        #region public services interface

        /// <summary>
        /// Results are cached per key, including whatever the manager returns on a miss, so
        /// onAtlasReady is passed on only for the first request of a key. The registry must exist,
        /// which means InitGUISpriteAtlas has run and Release has not run since.
        /// </summary>
        public SpriteAtlas GetSpriteAtlas(string keyName, Action<UnityEngine.Object> onAtlasReady)
        {
            if (spriteAtlasRegistry.ContainsKey(keyName))
                return spriteAtlasRegistry[keyName];
            spriteAtlasRegistry[keyName] = smkSpriteAtlas.GetSpriteAtlas(keyName, onAtlasReady);
            return spriteAtlasRegistry[keyName];

        }

        /// <summary>
        /// Explicitly it states the hud elements cache and the State Machines.
        /// 
        /// If the elements are correctly cached, the service sends a ready signal
        /// otherwise it will send a failed signal.
        /// </summary>
        /// <returns>void</returns>
        public virtual void GlobalInitialization()
        {
            // Registries, monitors and the state machine must exist before element caching and the
            // ready signal, so PreInitialization comes first.
            PreInitialization();
            Initialize( InitializationCallback );
        }

        /// <summary>Service Initialization</summary>
        /// <returns>
        /// Void
        /// </returns>
        /// <param name="callback">Callback function: cb(result, groupError, error, errorMsg)</param>
        public virtual void Initialize( Action<Boolean, int, int, string> callback )
        {
            // Caching runs synchronously through Resources.Load. On success the flag is already
            // set, and the coroutine below calls back on its first step, inside StartCoroutine.
            try
            {
                CacheTypeHudElements();
            }
            catch ( Exception e )
            {
                // A failure reports false here, but the coroutine is still started. The ready flag
                // is set only at the end of BundleServiceOnLoad, so success is not reported unless
                // caching later completes.
                callback( false, ( int ) GUI_ERROR_GROUP.CACHEHUD, ( int ) GUI_ERROR.CACHEHUD_BRITTLE_INIT, e.Message );
            }

            StartCoroutine( WaitUntilHudElementCacheIsReady( callback ) );
        }

        #region IGUIService implementations


        /// <summary>
        /// Indexes Monitors directly; an id outside the created monitors throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public HUDMonitor GetMonitor( Int32 id ) { return Monitors[id]; }


        /// <summary>
        /// Returns null for unknown names instead of throwing.
        /// </summary>
        public IAnimDefinition GetAnimationDefinition( string name )
        {
            if ( animDefinitions.ContainsKey( name ) )
            {
                return animDefinitions[name];
            }
            return null;
        }

        /// <summary>
        /// Keys are the id strings from the monitor config; unknown ids yield null.
        /// </summary>
        public HMonitor GetMonitorsConfiguration( string id )
        {
            if ( monitorsConfiguration.ContainsKey( id ) )
            {
                return monitorsConfiguration[id];
            }
            return null;
        }
        #endregion IGUIService implementations

        #endregion public services interface

        #region Hooks
        /// <summary>
        /// Returns the state machine initial screen state
        /// </summary>
        public abstract ProxyScreen GetInitialScreenState();

        public abstract ProxyScreen GetNullScreenState();

        public abstract void HideAllScreens();

        public abstract GameObject GetUIRoot();

        public abstract void NotifyEventMessage( IGUIServiceMessage guiMessage );

        public abstract string GetDefaultPopupPrefabKey();

        public abstract string GetNullScreenName();

        /// <summary>
        /// "Dispose" method must be implemented.
        /// </summary>
        /// <returns></returns>
        public abstract void Dispose();
        #endregion Hooks

        /// <summary>
        /// The order matters: numMonitors must be set before ParseMonitorsConfig reads it, and the
        /// registries and popup stack must exist before ConfigureStateMachine.
        /// </summary>
        protected void PreInitialization()
        {
            _hudScreenConfiguration = GetConfiguration();

            numMonitors = _hudScreenConfiguration.hudPositions.Count;

            ParseMonitorsConfig();
            // Returns early on an empty config name, which leaves screenRegistry and popupRegistry
            // null, so later screen or popup calls would fail.
            ParseGUIManagerConfig( configuration.ProductModel.ProductGUIManagerConfig );
            InitGUISpriteAtlas();

            // 3 is only the initial capacity; the stack grows as popups are pushed.
            popupStack = new Stack<ProxyPopup>( 3 );
            ConfigureStateMachine();

            // OnInputReady removes itself once it has run, so the monitor settings button is bound
            // once per subscription.
            input.OnServiceReady += OnInputReady;
            // With the camera already ready, FinishInitialization gets null, which tells it there
            // is no event subscription to remove.
            if ( globalCameraService.IsServiceReady )
                FinishInitialization( null );
            else
                globalCameraService.OnServiceReady += FinishInitialization;
        }

        /// <summary>
        /// Picks the VR or the standard HUD position asset by the VR service state.
        /// PreInitialization and CalculateMonitors both call it, so the resource is loaded by each.
        /// </summary>
        private HudScreenConfiguration GetConfiguration()
        {
            return Resources.Load<HudScreenConfiguration>( globalVrService.IsVR() ?
                                                          configuration.ProductModel.HudPositionConfigurationVR :
                                                          configuration.ProductModel.HudPositionConfiguration );
        }
        /// <summary>
        /// A non-null service means it was invoked through the camera ready event, so it
        /// unsubscribes itself before building the HUD.
        /// </summary>
        private void FinishInitialization( IService service )
        {
            if ( ObjectUtil.IsNotNull( service ) )
            {
                globalCameraService.OnServiceReady -= FinishInitialization;
            }

            // Multi-display monitor prefabs carry their own Canvas, which CalculateMonitors
            // configures, so a screen-space canvas on this object is only added otherwise.
            if ( !globalCameraService.IsMultiDisplay() )
            {
                AddCanvasComponents();
            }

            CalculateMonitors();
        }

        /// <summary>
        /// The reference width is 1920 per HUD position, so with three positions the canvas scales
        /// against 5760 by 1080. A match value of 0 makes scaling follow width only.
        /// </summary>
        private void AddCanvasComponents()
        {
            var canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;

            var raycaster = gameObject.AddComponent<GraphicRaycaster>();
            raycaster.ignoreReversedGraphics = true;
            raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;

            var canvasScaler = gameObject.AddComponent<CanvasScalerExt>();
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.referenceResolution = new Vector2( _hudScreenConfiguration.hudPositions.Count * 1920, 1080 );
            canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            canvasScaler.matchWidthOrHeight = 0;
        }

        /// <summary>
        /// Binds the monitor settings popup to the button action once input is available, and drops
        /// this handler after the first notification.
        /// </summary>
        private void OnInputReady( IService service )
        {
            input.OnServiceReady -= OnInputReady;
            input.SubscribeButtonPressed( SetMonitorSettings, actionMonitorSettings );
        }
        /// <summary>
        /// Records only the result; the error group, code and message are ignored here, so
        /// subclasses override this to raise events or react to failures.
        /// </summary>
        protected virtual void InitializationCallback( bool result, int groupError, int errorCode, string resultMessage )
        {
            _IsServiceReady = result;
        }

        /// <summary>
        /// One WaitForSeconds instance is reused, and the cache flag is checked every 0.1 seconds.
        /// </summary>
        private IEnumerator WaitUntilHudElementCacheIsReady( Action<Boolean, int, int, string> callback )
        {
            WaitForSeconds waitTime = new WaitForSeconds( 0.1f );

            while ( !HUDElementsCacheReady )
            {
                yield return waitTime;
            }
            // Success is always reported with group and error code 0.
            callback( true, 0, 0, "Service Ready" );
        }

        #region screen methods

        /// <summary>
        /// Changes to the specified Screen
        /// </summary>
        /// <param name="trigger">the id of the target screen</param>
        public virtual void ChangeScreen( string trigger )
        {
            ChangeScreen( trigger, null, null );
        }

        public virtual void ChangeScreen( string trigger, System.Object screenData )
        {
            ChangeScreen( trigger, screenData, null );
        }

        /// <summary>
        /// The callback from the previous accepted change acts as a guard: it receives the trigger,
        /// and returning false vetoes the change, keeping the old callback and data. When accepted,
        /// the new callback replaces it, so the 1- and 2-argument overloads clear the guard.
        /// </summary>
        public virtual void ChangeScreen( string trigger, System.Object screenData, Func<String, Boolean> signalCallback )
        {
            Boolean changeScreen = true;
            if ( m_signalCallback != null )
                changeScreen = m_signalCallback( trigger );

            if ( changeScreen )
            {
                m_signalCallback = signalCallback;
                currentScreenData = screenData;
                ResolveScreenChange( trigger );
            }
        }

        /// <summary>
        /// An unknown screen id throws KeyNotFoundException from the registry. When the target
        /// differs, the old proxy is hidden and its non-static screens are destroyed. The target is
        /// then shown with the stored data, and its screens are moved into their monitors.
        /// Re-entering the current screen only re-shows it with the new data.
        /// </summary>
        protected virtual void ResolveScreenChange( string screen )
        {
            ProxyScreen source = m_currentScreen;
            ProxyScreen target = screenRegistry[screen];

            if ( source != target )
            {
                if ( source != null )
                {
                    source.HideScreen();

                    for ( int i = 0; i < source.screens.Length; ++i )
                        if ( !source.screens[i].StaticScreen )
                        {
                            // deactivating the gameobject solves the "disappear on console" problem
                            source.screens[i].gameObject.SetActive( false );
                            // Destroy takes effect at the end of the frame, which is why the
                            // object is deactivated first, so it disappears at once.
                            Destroy( source.screens[i].gameObject );
                        }
                }

                m_currentScreen = target;
                target.ShowScreen( currentScreenData );
                for ( int i = 0; i < target.screens.Length; ++i )
                {
                    // Each screen reports its own monitor index, so one proxy can spread its
                    // screens over several monitors.
                    PositionateInMonitor( target.screens[i].transform, target.screens[i].GetMonitorIndexForThisScreen() );
                }

                // Background states follow the new screen: visible gives the main monitor Active
                // and the others Passive, and hidden blanks them all.
                SetMonitorBackgrounds( target.MustShowMonitorBackground() );
            }
            else
            {
                source.ShowScreen( currentScreenData );
                SetMonitorBackgrounds( source.MustShowMonitorBackground() );
            }
        }


        #endregion screen methods

        #region popup methods

        /// <summary>
        /// After the stack is emptied, the current screen, if any, is brought back to the front.
        /// </summary>
        public virtual void CloseAllPopups()
        {
            _CloseAllPopups();
            if ( CurrentScreen != null ) CurrentScreen.GoFront();
        }

        /// <summary>
        /// The do-while runs at least once, so on an empty stack Pop throws and the exception is
        /// swallowed. Errors from Close are swallowed too, and every popup is still popped.
        /// currentPopup is left pointing at the last popup popped.
        /// </summary>
        private void _CloseAllPopups()
        {
            do
            {
                try
                {
                    currentPopup = popupStack.Pop();
                    if ( currentPopup != null ) currentPopup.Close();
                }
                catch ( Exception ) { }
            }
            while ( popupStack.Count > 0 );
        }
        /// <summary>
        /// The screen comes to the front only when no stacked popup remains. Otherwise
        /// _CloseLastPopup has already brought the next popup forward.
        /// </summary>
        public virtual void CloseLastPopup()
        {
            _CloseLastPopup();
            if ( popupStack.Count == 0 )
            {
                if ( CurrentScreen != null ) CurrentScreen.GoFront();
            }
        }

        /// <summary>
        /// Empty stack is a no-op. After closing the top popup, the one beneath becomes current and
        /// front-most, and its first selected object gets the EventSystem selection again so
        /// navigation continues there.
        /// </summary>
        private void _CloseLastPopup()
        {
            if ( popupStack.Count == 0 )
                return;

            currentPopup = popupStack.Pop();
            if ( currentPopup != null ) currentPopup.Close();

            if ( popupStack.Count > 0 )
            {
                currentPopup = popupStack.Peek();
                currentPopup.GoFront();
                GameObject obj = currentPopup.firtSelectedObject;
                EventSystem.current.SetSelectedGameObject( currentPopup.firtSelectedObject );
            }
        }

        /// <summary>
        /// The trigger is ignored here; any signal closes every popup and restores the screen.
        /// </summary>
        public virtual void EvaluatePopupSignal( string trigger )
        {
            CloseAllPopups();
        }

        /// <summary>
        /// Each ShowMessage and HideMessage variant forwards to the current proxy screen and does
        /// nothing when no screen is active.
        /// </summary>
        public virtual void ShowMessage( IHUDMessage message )
        {
            ProxyScreen screen = m_currentScreen;
            if ( screen != null )
            {
                screen.ShowMessage( message );
            }
        }

        public virtual void ShowMessage( string message )
        {
            ProxyScreen screen = m_currentScreen;
            if ( screen != null )
            {
                screen.ShowMessage( message );
            }
        }

        public void ShowMessage()
        {
            ProxyScreen screen = m_currentScreen;
            if ( screen != null )
            {
                screen.ShowMessage();
            }
        }

        public void HideMessage()
        {
            ProxyScreen screen = m_currentScreen;
            if ( screen != null )
            {
                screen.HideMessage();
            }
        }

        /// <summary>
        /// Short overloads fill in the subclass default popup key, a null callback and
        /// POPUP_CLOSE_MODE.NONE as needed, and all end in the four-argument version.
        /// </summary>
        public virtual IPopupPanel ShowPopup( IPopupData data ) { return ShowPopup( data, GetDefaultPopupPrefabKey(), null, POPUP_CLOSE_MODE.NONE ); }

        public virtual IPopupPanel ShowPopup( IPopupData data, string prefabKey ) { return ShowPopup( data, prefabKey, null, POPUP_CLOSE_MODE.NONE ); }

        public virtual IPopupPanel ShowPopup( IPopupData data, Func<string, bool> signalCallback ) { return ShowPopup( data, GetDefaultPopupPrefabKey(), signalCallback, POPUP_CLOSE_MODE.NONE ); }

        public virtual IPopupPanel ShowPopup( IPopupData data, POPUP_CLOSE_MODE closeStackedPopups ) { return ShowPopup( data, GetDefaultPopupPrefabKey(), null, closeStackedPopups ); }

        public virtual IPopupPanel ShowPopup( IPopupData data, string prefabKey, POPUP_CLOSE_MODE closeStackedPopups ) { return ShowPopup( data, prefabKey, null, closeStackedPopups ); }

        public virtual IPopupPanel ShowPopup( IPopupData data, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups ) { return ShowPopup( data, GetDefaultPopupPrefabKey(), signalCallback, closeStackedPopups ); }

        public virtual IPopupPanel ShowPopup( IPopupData data, string prefabKey, Func<string, bool> signalCallback ) { return ShowPopup( data, prefabKey, signalCallback, POPUP_CLOSE_MODE.NONE ); }
        /// <summary>
        /// An unknown prefab key throws KeyNotFoundException. NONE sends the current popup back and
        /// stacks the new one over it; LAST closes only the top popup; any other mode closes all of
        /// them. The new popup is then pushed, placed on its monitor, shown, selected, brought to
        /// the front and made current.
        /// </summary>
        public virtual IPopupPanel ShowPopup( IPopupData data, string prefabKey, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups )
        {
            ProxyPopup popup = popupRegistry[prefabKey];

            if ( popup != null )
            {
                // Defaults to the main monitor's Id, or 0 when it is not found; popup data can
                // choose another monitor by clearing defaultMonitor.
                int monitor = GetMonitorIndex( m_MainMonitor );
                if ( !data.defaultMonitor ) monitor = data.numMonitorContainer;

                // Popups that ask to hide the screen push it back rather than closing it, so
                // closing popups can restore it with GoFront.
                if ( CurrentScreen != null && data.hideScreenOnShow ) CurrentScreen.GoBack();

                if ( closeStackedPopups == POPUP_CLOSE_MODE.NONE )
                {
                    if ( currentPopup != null )
                    {
                        currentPopup.GoBack();
                    }
                }
                else
                {
                    if ( closeStackedPopups == POPUP_CLOSE_MODE.LAST )
                    {
                        _CloseLastPopup();
                    }
                    else
                    {
                        _CloseAllPopups();
                    }
                }

                popupStack.Push( popup );

                IPopupPanel panel = popup.popupPanel;
                //change panel parent to update position
                PositionateInMonitor( ( ( MonoBehaviour ) panel ).transform, monitor );

                popup.Show( data, signalCallback );

                // Selection moves before GoFront so gamepad or keyboard navigation starts inside
                // the new popup.
                EventSystem.current.SetSelectedGameObject( popup.firtSelectedObject );

                popup.GoFront();

                currentPopup = popup;
            }

            //important - destroy the asset
            Destroy( data as ScriptableObject );

            return popup.popupPanel;
        }

        /// <summary>
        /// The title and message are localization keys rather than display text; the popup closes
        /// itself with closeAt 5f and leaves the screen visible.
        /// </summary>
        public virtual IPopupPanel ShowConfigurationNoAvailablePopup()
        {

            PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();
            popupData.title = "hud_not_available_title"; //Localized
            popupData.message = "hud_not_available"; //Localized
            popupData.closeAt = 5f;
            popupData.hideScreenOnShow = false;
            popupData.autoClose = true;

            // LAST replaces the top popup instead of stacking over it.
            return ShowPopup( popupData, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST );
        }

        #endregion popup methods
        #region HUD element methods

        /// <summary>
        /// Looks up the prefab cached for the type and instantiates it under parent. Dependencies
        /// are injected through Container, which is the scene GUI's container when one is
        /// subscribed, and the HWidget component is returned, or null if the prefab has none.
        /// Unknown types throw SMKException with HUDSCREEN_MISSING_BINDED_ELEMENT.
        /// </summary>
        public virtual HWidget CreateHUDElement( string type, GameObject parent )
        {
            UnityEngine.Object value = null;
            if ( !TypeHudElementsCache.TryGetValue( type, out value ) )
            {
                string message = "Type [" + type + "] doesn't exists in definition map file";
                throw new SMKException( ( int ) GUI_ERROR_GROUP.GENERIC, ( int ) GUI_ERROR.HUDSCREEN_MISSING_BINDED_ELEMENT, message );
            }

            GameObject instance = ( GameObject ) value;

            GameObject child = HUDTools.AddChild( parent, instance );

            Container.InjectGameObject( child, true );

            return child.GetComponent<HWidget>();
        }

        /// <summary>
        /// Removes every child of parent, not only those created through CreateHUDElement.
        /// </summary>
        void IGUIService.DestroyHUDElement( GameObject parent ) { HUDTools.DestroyChildren( parent.transform ); }

        #endregion HUD element methods

        #region UNITY API

        /// <summary>
        /// An empty map here lets GetAnimationDefinition return null instead of throwing before
        /// ParseGUIManagerConfig replaces it.
        /// </summary>
        protected void Awake()
        {
            animDefinitions = new Dictionary<string, IAnimDefinition>();
        }

        #endregion UNITY API

        #region monitor settings

        /// <summary>
        /// Opens the monitor settings popup on the main monitor: defaultMonitor is true, so
        /// numMonitorContainer -1 is never used. LAST mode swaps it for any popup on top.
        /// </summary>
        private void SetMonitorSettings( InputEventData inputEventData )
        {

            MonitorSettingsPopupData popupData = ScriptableObject.CreateInstance<MonitorSettingsPopupData>();
            popupData.title = "Monitor settings";
            popupData.hideScreenOnShow = false;
            popupData.defaultMonitor = true;
            popupData.numMonitorContainer = -1;
            popupData.autoClose = false;
            popupData.buttons = 3;

            ShowPopup( popupData, "MonitorSettingsPrefab", POPUP_CLOSE_MODE.LAST );
        }

        #endregion

        /// <summary>
        /// Matching is by reference. No match, including a null monitor, yields 0, so callers fall
        /// back to the first monitor.
        /// </summary>
        protected int GetMonitorIndex( HUDMonitor monitor )
        {
            foreach ( HUDMonitor m in Monitors )
            {
                if ( m == monitor ) return m.Id;
            }

            return 0;
        }

        /// <summary>
        /// With only one monitor, every index collapses to 0; otherwise the index is used as given
        /// and must be valid. A transform already under the target is left untouched. Otherwise its
        /// RectTransform is stretched to fill the monitor and reset, then reparented with
        /// worldPositionStays false so those local values hold.
        /// </summary>
        protected void PositionateInMonitor( Transform t, int monitor )
        {
            int index = Monitors.Count > 1 ? monitor : 0;

            HUDMonitor targetMonitor = Monitors[index];

            if ( t.parent == targetMonitor.transform ) return;

            RectTransform rt = t.GetComponent<RectTransform>();
            rt.anchorMax = Vector2.one;
            rt.anchorMin = Vector2.zero;
            rt.sizeDelta = Vector2.zero;
            rt.localPosition = Vector3.zero;
            rt.localScale = Vector3.one;
            rt.anchoredPosition = Vector2.zero;

            t.SetParent( targetMonitor.transform, false );
        }

        /// <summary>
        /// Preloads the Unity resources based on the types defined in the map file.
        /// </summary>
        protected void CacheTypeHudElements()
        {
            // Each _typeHudElementMap entry pairs a HUD type in key with a prefab resource path in
            // value; each distinct path is loaded once.
            var prefabsNames = _typeHudElementMap.Select( item => item.value );
            string[] prefabNameArray = prefabsNames.Distinct().ToArray();

            _PrefabNameToType = new Dictionary<string, List<string>>( _typeHudElementMap.Count );

            for ( int i = 0; i < _typeHudElementMap.Count; i++ )
            {
                //if prefab is not in cache then add it
                if ( !_PrefabNameToType.ContainsKey( _typeHudElementMap[i].value ) )
                {
                    string path = _typeHudElementMap[i].value;
                    // Grouping uses the text before the first '.', for example values Gauge.a and
                    // Gauge.b for types T1 and T2 both land under Gauge as [T1, T2].
                    int slashPos = path.IndexOf( '.' );

                    string value = null;
						
                    if ( slashPos >= 0 )
                        value = path.Substring( 0, slashPos );
                    else
                        value = path;

                    if ( _PrefabNameToType.ContainsKey( value ) )
                    {
                        _PrefabNameToType[value].Add( _typeHudElementMap[i].key );
                    }
                    else
                    {
                        List<string> list = new List<string>( 3 );
                        list.Add( _typeHudElementMap[i].key );
                        _PrefabNameToType.Add( value, list );
                    }
                }
            }
            // Loading runs synchronously here, so any exception reaches the try block in
            // Initialize.
            BundleServiceOnLoad( prefabNameArray );
        }

        /// <summary>
        /// Each path is loaded with Resources.Load, and its type list is found by the loaded
        /// object's name. That name must equal the grouping key built above, or the lookup throws;
        /// a failed load also throws because obj is null.
        /// </summary>
        private void BundleServiceOnLoad( string[] prefabsNames )
        {
            _TypeHudElementsCache = new Dictionary<string, UnityEngine.Object>( prefabsNames.Length );

            for ( int i = 0; i < prefabsNames.Length; i++ )
            {
                UnityEngine.Object obj = null;
                obj = Resources.Load<UnityEngine.Object>( prefabsNames[i] );

                var cachedComponentNames = _PrefabNameToType[obj.name];

                for ( int j = 0; j < cachedComponentNames.Count; j++ )
                {
                    var key = cachedComponentNames[j];
                    // The indexer overwrites, so if two prefabs list the same type, the one loaded
                    // later wins.
                    _TypeHudElementsCache[key] = obj;

                    var classNameLogMsg = string.Format( "GameObject {0} mapped to {1}", obj.name,
                        cachedComponentNames[j].RemoveNamespaceFromClassName() );
                    logger.Log( logTag, classNameLogMsg );
                }
            }
            // Set only after every prefab is cached, which lets the waiting coroutine report
            // success.
            HUDElementsCacheReady = true;
        }

        #region ParseFile

        /// <summary>
        /// Reads the GUI manager XML from a Resources text asset. A screen's prefabs attribute is
        /// split on commas without trimming, so "Top,Left" gives two names. Duplicate ids make
        /// Dictionary.Add throw, and a missing attribute throws on Value.
        /// </summary>
        protected void ParseGUIManagerConfig( string file )
        {
            if ( String.IsNullOrEmpty( file ) ) return;
            TextAsset config = Resources.Load<TextAsset>( file );

            // Replaces the map created in Awake, dropping any earlier definitions.
            animDefinitions = new Dictionary<string, IAnimDefinition>();
            XmlDocument xml = new XmlDocument();
            xml.LoadXml( config.text );

            //parsing screens
            XmlNodeList screenNodes = xml.SelectNodes( "/guimanager/screens/screen" );
            screenRegistry = new Dictionary<string, ProxyScreen>( screenNodes.Count );
            for ( int i = 0; i < screenNodes.Count; ++i )
            {
                XmlNode node = screenNodes.Item( i );
                screenRegistry.Add( node.Attributes["id"].Value, new ProxyScreen( this, node.Attributes["prefabs"].Value.Split( new char[] { ',' } ) ) );
            }

            //parsing popups
            XmlNodeList popupNodes = xml.SelectNodes( "/guimanager/popups/popup" );
            popupRegistry = new Dictionary<string, ProxyPopup>( popupNodes.Count );
            for ( int i = 0; i < popupNodes.Count; ++i )
            {
                XmlNode popupNode = popupNodes.Item( i );
                popupRegistry.Add( popupNode.Attributes["id"].Value, new ProxyPopup( this, popupNode.Attributes["prefab"].Value ) );
            }

            //parsing animations
            XmlNodeList animDefinitionsNodes = xml.SelectNodes( "guimanager/anims/anim" );
            for ( int i = 0; i < animDefinitionsNodes.Count; ++i )
            {
                XmlNode node = animDefinitionsNodes.Item( i );

                AnimDefinition anim = new AnimDefinition();
                anim.atlas = node.Attributes["atlas"].Value;
                anim.spritePrefix = node.Attributes["prefix"].Value;
                anim.minValue = int.Parse( node.Attributes["minValue"].Value );
                anim.maxValue = int.Parse( node.Attributes["maxValue"].Value );
                // The duration is parsed with the invariant culture, so "0.05" reads the same on
                // any locale. The mode name must match an ANIM_PLAYBACK_MODE member exactly, or
                // Enum.Parse throws.
                anim.frameSeconds = float.Parse( node.Attributes["duration"].Value, System.Globalization.CultureInfo.InvariantCulture );
                anim.playbackType = ( ANIM_PLAYBACK_MODE ) Enum.Parse( typeof( ANIM_PLAYBACK_MODE ), node.Attributes["mode"].Value );

                animDefinitions.Add( node.Attributes["name"].Value, anim );

            }

            // The text asset is no longer needed once the registries are built.
            Resources.UnloadAsset( config );
        }

        /// <summary>
        /// Starts with an empty atlas cache; calling it again discards atlases cached earlier.
        /// </summary>
        protected void InitGUISpriteAtlas()
        {
            spriteAtlasRegistry = new Dictionary<string, SpriteAtlas>();
            smkSpriteAtlas = new SMKSpriteAtlasManager( BundleService );
        }

        protected void ParseMonitorsConfig()
        {
            // Reads an XML file under Application.dataPath rather than Resources, so it must exist
            // beside the built data; numMonitors must already hold the HUD position count.
            monitorDB = HMonitorContainer.LoadConfigFile( UnityEngine.Application.dataPath + "/configuration/data/ConfigurationMonitors.xml", numMonitors );
            monitorsConfiguration = new Dictionary<string, HMonitor>();
            foreach ( HMonitor monitor in monitorDB.Monitors )
            {
                // Duplicate monitor ids make Add throw.
                monitorsConfiguration.Add( monitor.id, monitor );
            }
        }

        #endregion ParseFile

        /// <summary>
        /// Safe to call repeatedly because of the null check; afterwards GetSpriteAtlas needs
        /// InitGUISpriteAtlas again.
        /// </summary>
        protected void Release()
        {
            if ( spriteAtlasRegistry == null )
                return;

            spriteAtlasRegistry.Clear();
            spriteAtlasRegistry = null;
        }
        /// <summary>
        /// The main monitor is skipped, so only secondary monitors get the background layers.
        /// </summary>
        protected void SetMonitorBackgroundLayers( String materialName )
        {
            foreach ( HUDMonitor monitor in Monitors )
            {
                if ( m_MainMonitor != monitor )
                    monitor.ActivateBackgroundLayers( materialName );
            }
        }

        /// <summary>
        /// visible true gives the main monitor Active and the rest Passive, the same as the initial
        /// states set in CalculateMonitors; false sets every monitor to Blank.
        /// </summary>
        protected void SetMonitorBackgrounds( Boolean visible )
        {
            foreach ( HUDMonitor monitor in Monitors )
            {
                if ( m_MainMonitor != monitor )
                {
                    if ( visible )
                    {
                        monitor.setBackground( BackgroundStates.Passive );
                    }
                    else
                    {
                        monitor.setBackground( BackgroundStates.Blank );
                    }
                }
                else
                {
                    if ( visible )
                    {
                        monitor.setBackground( BackgroundStates.Active );
                    }
                    else
                    {
                        monitor.setBackground( BackgroundStates.Blank );
                    }
                }
            }
        }

        #region holograma methods
        /// <summary>
        /// Drops cached atlases and unbinds the monitor settings button with the same action id
        /// used to bind it.
        /// </summary>
        protected virtual void OnDisable()
        {
            Release();
            if ( input != null )
                input.UnsubscribeButtonPressed( SetMonitorSettings, actionMonitorSettings );
        }

        /// <summary>
        /// Builds one monitor per HUD position, side by side: pos starts at 0 and grows by each
        /// monitor's width, so with widths of 1920 the x positions are 0, 1920 and 3840.
        /// Multi-display monitors also get their camera, canvas display and viewport set. The input
        /// module is added first, on each call.
        /// </summary>
        protected bool CalculateMonitors()
        {
            HudScreenConfiguration config = GetConfiguration();

            GameObject prefab = globalCameraService.IsMultiDisplay() ? mdMonitorPrefab : oldMonitorPrefab;

            AddInputModule();

            float pos = 0;
            for ( int i = 0; i < config.hudPositions.Count; i++ )
            {

                var monitor = container.InstantiatePrefab( prefab );
                monitor.transform.position = HUDMainCamera.gameObject.transform.position;
                monitor.transform.rotation = Quaternion.identity;
                // SetParent keeps world position here; the RectTransform values below then set the
                // final layout.
                monitor.transform.SetParent( transform );

                if ( globalCameraService.IsMultiDisplay() )
                {
                    globalCameraService.SetDisplay( monitor.GetComponent<Camera>(), config.hudPositions[i] );
                    globalCameraService.SetDisplay( monitor.GetComponent<Canvas>(), config.hudPositions[i] );
                    globalCameraService.SetViewportRect( monitor.GetComponent<Camera>(), config.hudPositions[i], false );
                }

                if ( monitor != null )
                {
                    RectTransform rt = monitor.GetComponent<RectTransform>();

                    monitor.name = "Monitor " + i;
                    var monitorComponent = monitor.GetComponent<HUDMonitor>();
                    monitorComponent.Id = i;
                    // Stored as the base that setConfigurationMonitor and
                    // resetConfigurationMonitor add user offsets to.
                    monitorComponent.m_localPosition = new Vector3( pos, 0, 0 );
                    // Anchors pin the monitor to the left edge and stretch it vertically, with its
                    // width taken from the camera service for that position.
                    rt.anchorMax = new Vector2( 0, 1 );
                    rt.anchorMin = Vector2.zero;
                    rt.sizeDelta = new Vector2( globalCameraService.Width( config.hudPositions[i] ), 0 );
                    rt.localPosition = new Vector3( pos, 0 );
                    rt.localScale = Vector3.one;
                    rt.anchoredPosition = new Vector2( pos, 0 );

                    Monitors.Add( monitorComponent );

                    pos += globalCameraService.Width( config.hudPositions[i] );

                    if ( config.hudPositions[i] == ScreenConfiguration.ScreenPosition.Main )
                    {
                        // The Main position becomes m_MainMonitor, which popups default to and
                        // which gets the Active background.
                        m_MainMonitor = monitorComponent;
                        monitorComponent.setBackground( BackgroundStates.Active );
                    }
                    else monitorComponent.setBackground( BackgroundStates.Passive );
                }

                else return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the EventSystem found in this object or its children, and throws if there is none.
        /// The product model picks StandaloneInputModule or BabelInputModule, and the object is
        /// injected so the new module gets its dependencies.
        /// </summary>
        private void AddInputModule()
        {
            GameObject eventSystem = GetComponentInChildren<EventSystem>().gameObject;

            if ( configuration.ProductModel.IsPI )
                eventSystem.AddComponent<StandaloneInputModule>();
            else
                eventSystem.AddComponent<BabelInputModule>();

            container.InjectGameObject( eventSystem );
        }

        /// <summary>
        /// Applies the stored offsets: position is base plus offset, and scale is 1 plus offset, so
        /// an offsetScale.x of 0.1 gives 1.1. Z position is forced to 0.
        /// </summary>
        public void setConfigurationMonitor( int monitor )
        {
            HUDMonitor actualMonitor = Monitors[monitor];
            RectTransform rt = actualMonitor.gameObject.GetComponent<RectTransform>();
            rt.localPosition = new Vector3( actualMonitor.m_localPosition.x + actualMonitor.m_offsetPosition.x,
                                            actualMonitor.m_localPosition.y + actualMonitor.m_offsetPosition.y, 0 );

            rt.localScale = new Vector3( 1 + actualMonitor.m_offsetScale.x,
                                         1 + actualMonitor.m_offsetScale.y, 1 );
        }

        /// <summary>
        /// Reloads offsets from the monitor config entry whose id is the monitor index as text, for
        /// example 2 reads "2", and throws if it is missing. Values are parsed with the invariant
        /// culture. Position and anchored position are then set to base plus offset, keeping the
        /// base z.
        /// </summary>
        public void resetConfigurationMonitor( int monitor )
        {
            HUDMonitor actualMonitor = Monitors[monitor];

            RectTransform rt = actualMonitor.gameObject.GetComponent<RectTransform>();
            actualMonitor.m_offsetPosition = new Vector3( float.Parse( monitorsConfiguration[monitor.ToString()].posX, System.Globalization.CultureInfo.InvariantCulture ),
                                                          float.Parse( monitorsConfiguration[monitor.ToString()].posY, System.Globalization.CultureInfo.InvariantCulture ),
                                                          0 );

            actualMonitor.m_offsetScale = new Vector3( float.Parse( monitorsConfiguration[monitor.ToString()].scaleX, System.Globalization.CultureInfo.InvariantCulture ),
                                                       float.Parse( monitorsConfiguration[monitor.ToString()].scaleY, System.Globalization.CultureInfo.InvariantCulture ),
                                                       0 );

            rt.localPosition = new Vector3( actualMonitor.m_localPosition.x + actualMonitor.m_offsetPosition.x,
                                                actualMonitor.m_localPosition.y + actualMonitor.m_offsetPosition.y,
                                                actualMonitor.m_localPosition.z );

            rt.localScale = new Vector3( actualMonitor.m_offsetScale.x + 1,
                                         actualMonitor.m_offsetScale.y + 1,
                                         1 );

            rt.anchoredPosition = new Vector2( actualMonitor.m_localPosition.x + actualMonitor.m_offsetPosition.x,
                                            actualMonitor.m_localPosition.y + actualMonitor.m_offsetPosition.y );
        }
        #endregion holograma methods
        /// <summary>
        /// Computed once for the type from IGUIService's name through RemoveNamespaceFromClassName,
        /// and used as the tag for cache log lines.
        /// </summary>
        protected static string logTag = typeof( IGUIService ).ToString().RemoveNamespaceFromClassName();
        /// <summary>
        /// The top of the stack is the front-most popup; created in PreInitialization.
        /// </summary>
        protected Stack<ProxyPopup> popupStack;

        /// <summary>
        /// Popup parameters.
        /// </summary>
        protected object currentScreenData;
        /// <summary>
        /// The popup last shown, or the one brought forward after a close; ShowPopup sends it back
        /// when stacking a new one.
        /// </summary>
        protected ProxyPopup currentPopup;
        /// <summary>
        /// Screen change guard set by ChangeScreen and consulted on the next change.
        /// </summary>
        protected Func<String, Boolean> m_signalCallback;
    }
}
