using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using TellaDor.Log;
#pragma warning disable 618

namespace TellaDor.HUD
{

    /// <summary>
    /// Base screen that builds its HComponents at show time from the descriptors found under it,
    /// using the injected descriptor-to-component map.
    /// </summary>
    public abstract class AbstractHScreen : MonoBehaviour, IHScreen, IScreenHasSelectableObject, IStackable
    {

        #region Props
        protected IExtendedLogger logger;

        /// <summary>
        /// Inject the graphic user interface service.
        /// </summary>
        [Inject]
        protected IGUIService _GUIService;
        
        readonly protected string logTag = "AbstractHScreen";

        /// <summary>
        /// Inject the diContainer for component factory.
        /// </summary>
        [Inject]
        protected DiContainer container;

        /// <summary>
        /// Keys are descriptor type names as returned by Type.ToString(), namespace included.
        /// Values are comma-separated component type names.
        /// </summary>
        [Inject(Id = "descriptorsToComponents")]
        protected Dictionary<string, string> DescriptorToComponent;

        /// <summary>
        /// Registered components classes
        /// </summary>
        protected Dictionary<string, IHComponent> _ComponentsRegistry = new Dictionary<string, IHComponent>();

        /// <summary>
        /// Description components array.
        /// </summary>
        protected AbstractHComponentDescriptor[] _ComponentsDescriptors;

        /// <summary>
        /// Flags for debugging mode.
        /// </summary>
        [SerializeField]
        protected bool _DebugMode = false;

        /// <summary>
        /// Flag for instance creation(TRUE) or singleton scene screen as other MonoBehaviours(FALSE) 
        /// </summary>
        [SerializeField]
        protected bool _StaticScreen = false;

		private GameObject m_lastSelectedObject;
        public GameObject firstSelectableObject { get; set; }
        /// <summary>
        /// Falls back to firstSelectableObject while nothing has been recorded. Unity's null check
        /// also treats a destroyed object as null.
        /// </summary>
        public GameObject lastSelectedObject
        {
            get { return m_lastSelectedObject == null ? firstSelectableObject : m_lastSelectedObject; }
            set { m_lastSelectedObject = value; }
        }

        /// <summary>
        /// Select by default on the main menu the object you assign here
        /// </summary>
        [SerializeField]
        protected GameObject m_defaultSelectedObjectInScreen;
        /// <summary>
        /// Select by default on the main menu the object you assign here
        /// </summary>
        public virtual GameObject defaultSelectedObjectInScreen
        {
            get { return m_defaultSelectedObjectInScreen; }
            set { m_defaultSelectedObjectInScreen = value; }
        }

        /// <summary>
        /// Last selected object in this screen
        /// </summary>
        protected GameObject m_lastSelectedObjectInScreen;
        /// <summary>
        /// Last selected object in this screen
        /// </summary>
        public virtual GameObject lastSelectedObjectInScreen
        {
            get { return m_lastSelectedObjectInScreen; }
        }

        /// <summary>
        /// a mount view data
        /// </summary>
        protected object screenData;

        #endregion

        public abstract bool MustShowMonitorBackground();
        public abstract string GetMaterialBackgroundName();

        #region unity monobehaviours

        /// <summary>
        /// The logger is set here, and ShowScreen's error branch depends on it.
        /// </summary>
        protected void Awake()
        {
            logger = LogManager.Instance.GetLogger();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// <see cref="IScreen.DebugMode"/>
        /// </summary>
        public bool DebugMode { get { return _DebugMode; } set { _DebugMode = value; } }

        /// <summary>
        /// <see cref="IScreen.StaticScreen"/>
        /// </summary>
        public bool StaticScreen { get { return _StaticScreen; } set { _StaticScreen = value; } }


        /// <summary>
        /// <see cref="IScreen.InitializeScreen"/>
        /// </summary>
        [Inject]
        public virtual void InitializeScreen()
        {
            // Takes a snapshot of active descriptors only. Descriptors on inactive children, or
            // added after injection, are never built.
            _ComponentsDescriptors = transform.GetComponentsInChildren<AbstractHComponentDescriptor>();
        }

        /// <summary>
        /// <see cref="IScreen.ShowScreen"/>
        /// </summary>
        public virtual void ShowScreen(object screenData)
        {
            // Stored before any component is built, so it is available to components while they
            // initialise.
            this.screenData = screenData;
            List<AbstractHComponent> ActiveComponent = new List<AbstractHComponent>();
            for (int i = 0; i < _ComponentsDescriptors.Length; i++)
            {
                AbstractHComponentDescriptor HComp = _ComponentsDescriptors[i];
                // Must match the dictionary key exactly, namespace included.
                string ID = HComp.GetType().ToString();

                string strComponent;

                if (DescriptorToComponent.TryGetValue(ID, out strComponent))
                {
                    bool IsComponentAlreadyAssigned = false;
                    // For example, "A, B" adds two components, A and B, to the descriptor's
                    // GameObject. Trim removes the space after the comma.
                    string[] componentNameList = strComponent.Split(',');
                    for (int k = 0; k < componentNameList.Length; k++)
                    {
                        // Type.GetType returns null for a name it cannot resolve. Names outside
                        // the calling assembly need assembly qualification.
                        System.Type component = System.Type.GetType(componentNameList[k].Trim());
                        // On a static screen, a component already present from an earlier show
                        // stops this descriptor's loop, and its GameObject is not re-injected. A
                        // non-static screen adds a new instance on every call.
                        if (StaticScreen && ObjectUtil.IsNotNull(HComp.gameObject.GetComponent(component)))
                        {
                            IsComponentAlreadyAssigned = true;
                            break;
                        }
                        else
                        {
                            AbstractHComponent HComponent = (AbstractHComponent)container.InstantiateComponent(component, HComp.gameObject);
                            HComponent.InitializeComponent(this, HComp);
                            // Registration is keyed by ComponentID, so a later component with the
                            // same ID replaces the earlier one.
                            RegisterComponent(HComponent);
                            ActiveComponent.Add(HComponent);
                        }
                    }
                    // Injects the whole GameObject only after all of its components have been
                    // added.
                    if (!IsComponentAlreadyAssigned)
                        container.InjectGameObject(HComp.gameObject, true);
                }
                else
                {
                    logger.LogError(logTag, "Handler doesn't exists for descriptor [" + ID + "]");
                }
            }
			
			// Components are shown only after every descriptor has been processed, so each one is
			// already registered when any of them is shown.
			foreach (AbstractHComponent item in ActiveComponent)
			{
				item.ShowComponent(screenData);
                item.CheckFontsAccordingResolution();
			}
        }

        /// <summary>
        /// <see cref="IScreen.HideScreen"/>
        /// </summary>
        public virtual void HideScreen()
        {
            // Static screens keep their components visible. The components property returns a
            // fresh copy of the registry values.
            if (components == null || StaticScreen) return;

            foreach (IHComponent item in components)
            {
                item.HideComponent();
            }
        }

        /// <summary>
        /// <see cref="IScreen.GoBack"/>
        /// </summary>
        public virtual void GoBack()
        {
            // Dims the screen to half alpha and stops it taking input while another screen sits in
            // front. Screens without a CanvasGroup are left unchanged.
            CanvasGroup cg = this.gameObject.GetComponent<CanvasGroup>();

            if (cg != null)
            {
                cg.alpha = 0.5f;
                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
        }

        /// <summary>
        /// <see cref="IScreen.GoFront"/>
        /// </summary>
        public virtual void GoFront()
        {
            CanvasGroup cg = this.gameObject.GetComponent<CanvasGroup>();

            if (cg != null)
            {
                cg.alpha = 1f;
                cg.interactable = true;
                cg.blocksRaycasts = true;
            }

			// lastSelectedObject already falls back to firstSelectableObject, so the default
			// object is used only when both are null.
			if (lastSelectedObject != null)
			{
                //Select last object that was selected
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(lastSelectedObject);
			}
			else
			{
				//Select the default navigation object, that you set in the inspector
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(defaultSelectedObjectInScreen);
			}      
        }

        /// <summary>
        /// <see cref="IScreen.ShowComponent"/>
        /// </summary>
		public void ShowComponent(string id)
		{
			// An unknown id is ignored.
			if (_ComponentsRegistry.ContainsKey(id))
				_ComponentsRegistry[id].ShowComponent();
		}

		/// <summary>
		/// <see cref="IScreen.HideComponent"/>
		/// </summary>
		public void HideComponent(string id)
		{
			if (_ComponentsRegistry.ContainsKey(id))
				_ComponentsRegistry[id].HideComponent();
		}

		/// <summary>
		/// Whether the student info must be shown.
		/// </summary>
		[System.Obsolete]
        public virtual bool MustShowStudentInfo()
        {
            return false;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Register the component stablishing preferences and data.
        /// </summary>
        /// <param name="component">Instance.</param>
        public virtual void RegisterComponent(IHComponent component)
        {
            // The cast requires the component to derive from AbstractHComponent. Any other
            // IHComponent throws InvalidCastException.
            _ComponentsRegistry[component.ComponentID] = (AbstractHComponent)component;
        }

        protected List<IHComponent> components
        {
            // Each access allocates a new list.
            get { return _ComponentsRegistry == null ? null : _ComponentsRegistry.Values.ToList(); }
        }

        #endregion Protected Methods

        /// <summary>
        /// Default monitor index. HSCR_LiftDashboard overrides it with 0.
        /// </summary>
        public virtual int GetMonitorIndexForThisScreen()
        {
            return 1;
        }
    }
}
