/*
 * Builds the instructor panel from a prefab named in the remote vehicle's static info, once a
 * remote vehicle exists. InitializeScreen builds it at once or waits for the OnRemoteVehicle
 * event. ShowPanel spawns the prefab and fits it to this screen. It then creates components for
 * the prefab's descriptors through DescriptorToComponent and shows them with the stored
 * screenData.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;

#pragma warning disable 618
namespace TellaDor.HUD
{
    public class HSCR_InstructorScreen : AbstractHScreen // Note: AbstractHScreen
    {
        #region Public methods

        [Zenject.Inject]
        protected IVehicleService vehicleService;

        public override int GetMonitorIndexForThisScreen()
        {
            return 2;
        }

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
        /// Set only after the panel is built, so ShowPanel builds it at most once and later calls
        /// do nothing.
        /// </summary>
        private bool enabledPanel = false;
        [Zenject.Inject]
        public override void InitializeScreen()
        {
            base.InitializeScreen();
            // With no remote vehicle yet, building waits for OnRemoteVehicle. Otherwise it runs
            // here, before ShowScreen has stored any data.
            if (vehicleService.RemoteMotorVehicle == null)
                vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            else
                ShowPanel();
        }

        private void OnRemoteVehicle()
        {
            vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            ShowPanel();
        }

        public override void ShowScreen(object screenData)
        {
            // Only stores the data and does not call the base. Components receive the data when
            // the panel is built, so data stored after that never reaches them.
            this.screenData = screenData;
        }

        private void ShowPanel()
        {
            if (enabledPanel == false)
            {
                // Without a remote vehicle, the method returns with enabledPanel still false, so a
                // later call can still build the panel.
                if (ObjectUtil.IsNotNull(vehicleService) &&
                    ObjectUtil.IsNotNull(vehicleService.RemoteMotorVehicle))
                {
                    var ActiveComponent = new List<AbstractHComponent>();
                    GameObject remoteControlPanel = vehicleService.RemoteStaticInfo.HudData.instructorEventsPanel;
                    // The prefab is loaded again using its name as a resource path, so it must
                    // exist under that name in a Resources folder.
                    GameObject panel = container.InstantiatePrefabResource(remoteControlPanel.name);
                    panel.transform.parent = transform;
                    var rectTransform = panel.GetComponent<RectTransform>();
                    // Zero-to-one anchors with zero size delta and position stretch the panel to
                    // fill this screen. Scale is reset because assigning transform.parent keeps
                    // the world scale.
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.sizeDelta = Vector2.zero;
                    rectTransform.localPosition = Vector3.zero;
                    rectTransform.localScale = Vector3.one;
                    rectTransform.anchoredPosition = Vector2.zero;
                    AbstractHComponentDescriptor[] HComponents = panel.GetComponentsInChildren<AbstractHComponentDescriptor>();
                    for (int i = 0; i < HComponents.Length; i++)
                    {
                        AbstractHComponentDescriptor HComp = HComponents[i];
                        string ID = HComp.GetType().ToString();

                        string strComponent;

                        if (DescriptorToComponent.TryGetValue(ID, out strComponent))
                        {
                            // A map value may list several component type names separated by
                            // commas; two names give two components on the descriptor's
                            // GameObject. Each name is trimmed and resolved with Type.GetType.
                            string[] componentNameList = strComponent.Split(',');
                            for (int k = 0; k < componentNameList.Length; k++)
                            {
                                AbstractHComponent HComponent = (AbstractHComponent)container.InstantiateComponent(System.Type.GetType(componentNameList[k].Trim()), HComp.gameObject);
                                HComponent.InitializeComponent(this, HComp);
                                ActiveComponent.Add(HComponent);
                            }

                        }
                        else
                        {
                            // A descriptor with no map entry is logged and skipped, and the
                            // remaining descriptors are still processed.
                            logger.LogError(logTag, "Handler doesn't exists for descriptor [" + ID + "]");
                        }
                    }

                    foreach (AbstractHComponent item in ActiveComponent)
                    {
                        item.ShowComponent(screenData);
                    }
                    enabledPanel = true;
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


        #endregion
    }
}
