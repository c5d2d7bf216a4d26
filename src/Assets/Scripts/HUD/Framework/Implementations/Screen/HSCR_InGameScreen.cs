/*
 * In-game HUD screen that first builds the components of its child descriptors through
 * AbstractHScreen.ShowScreen. Then, when the vehicle's HUD data names an additional panel, it
 * spawns that prefab under itself and builds components for the descriptors on the prefab's root
 * in the same way. It also forwards message requests to an indications panel found among its
 * children. ShowScreen relies on InitializeScreen having filled the descriptor array and on the
 * injected vehicle service.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
#pragma warning disable 618


namespace TellaDor.HUD
{

    public class HSCR_InGameScreen : AbstractHScreen, ICanShowMessages // Note: AbstractHScreen
    {
        #region Public methods

        [Zenject.Inject]
        protected IVehicleService vehicleService;

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }

        #endregion

        #region Implementation Screen

        /// <summary>
        /// Initiatize de screen.
        /// </summary>
        [Zenject.Inject]
        public override void InitializeScreen()
        {
            base.InitializeScreen();
        }

        /// <summary>
        /// Initialize the screen with any data.
        /// </summary>
        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);

			// This list collects only the extra panel's components, because the base call has
			// already shown its own.
			var ActiveComponent = new List<AbstractHComponent>();
            if (vehicleService.StaticInfo.HudData.AdditionalIGPanel != null)
            {
                GameObject additionalPanel = vehicleService.StaticInfo.HudData.AdditionalIGPanel;
                // The prefab is loaded as a resource by its object name, so the panel must sit at
                // a Resources path equal to that name; Zenject injects the new instance.
                GameObject panel = container.InstantiatePrefabResource(additionalPanel.name);
                // Assigning parent keeps the panel's world position rather than its local offset.
                panel.transform.parent = transform;
                // Only descriptors on the panel's root object are read, not those on its children.
                AbstractHComponentDescriptor[] HComponents = panel.GetComponents<AbstractHComponentDescriptor>();
                for (int i = 0; i < HComponents.Length; i++)
                {
                    AbstractHComponentDescriptor HComp = HComponents[i];
                    string ID = HComp.GetType().ToString();

                    string strComponent;

                    if (DescriptorToComponent.TryGetValue(ID, out strComponent))
                    {
                        // The mapping value is a comma-separated list of type names: "A, B" splits
                        // into "A" and " B", and Trim turns the second into "B".
                        string[] componentNameList = strComponent.Split(',');
                        for (int k = 0; k < componentNameList.Length; k++)
                        {
                            // These components are added to the panel but never passed to
                            // RegisterComponent, so the base HideScreen and ShowComponent(id) do
                            // not reach them, and no font check runs for them.
                            AbstractHComponent HComponent = (AbstractHComponent)container.InstantiateComponent(System.Type.GetType(componentNameList[k].Trim()), panel);
                            HComponent.InitializeComponent(this, HComponents[i]);
                            ActiveComponent.Add(HComponent);
                        }

                    }
                    else
                    {
                        logger.LogError(logTag, "Handler doesn't exists for descriptor [" + ID + "]");
                    }
                }

                foreach (AbstractHComponent item in ActiveComponent)
                {
                    item.ShowComponent(screenData);
                }
            }
		}


		/// <summary>
		/// <see cref="IHScreen.HideScreen()"/>
		/// </summary>
		public override void HideScreen()
        {
            base.HideScreen();
        }

		public void ShowMessage()
		{
            ShowMessage(string.Empty);
		}

		public void ShowMessage(string message)
		{
            // Wraps the text in an IndicationMessageData whose second argument is an empty string.
            ShowMessage(new IndicationMessageData(message, string.Empty));
		}

		public void ShowMessage(IHUDMessage message)
		{
            // The panel is looked up on each call among active objects in this screen's hierarchy,
            // so it must be present there whenever messages are shown or hidden.
            GetComponentInChildren<HCOM_IG_IndicationsPanel>().ShowMessage(message);
		}

		public void HideMessage()
		{
            GetComponentInChildren<HCOM_IG_IndicationsPanel>().HideMessage();
		}

        #endregion
    }


}
