/*
 * Spawns the main vehicle's dashboard prefab each time the screen is shown and attaches HUD
 * components to it. SpawnDashboard first spawns a pivot on the vehicle model. It then picks the VR
 * or desktop prefab by IsVR and parents it to that pivot or to this screen. Components come from
 * descriptors on the dashboard's root through DescriptorToComponent and are shown with the screen
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using VehicleDynamics;
using TellaDor.Services;
using TellaDor.Services.VR;
#pragma warning disable 618
namespace TellaDor.HUD
{
    public class HSCR_VehicleDashboard : AbstractHScreen // Note: AbstractHScreen
    {
        #region Public methods
        [Zenject.Inject]
        protected IVehicleService vehicleService;

        [Zenject.Inject]
        protected IGlobalVRService globalVrService;

        public override int GetMonitorIndexForThisScreen()
        {
            // The configured text must be a plain integer; "2" gives monitor 2, and other text
            // makes int.Parse throw.
            return int.Parse( _GUIService.Configuration.ProductModel.ProductDashboardScreen);
        }

        public override bool MustShowMonitorBackground()
        {
            return true;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
        #endregion

        #region Implementation Screen
        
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
			var ActiveComponent = new List<AbstractHComponent>();
            
            // Only the desktop prefab field is checked, in VR mode too. The base ShowScreen is
            // never called.
            if (vehicleService.StaticInfo.HudData.vehicleDashboard == null)
                return;

            var panel = SpawnDashboard();
            
			// GetComponents reads only the dashboard's root object, so descriptors on its children
			// get no components.
			AbstractHComponentDescriptor[] HComponents = panel.GetComponents<AbstractHComponentDescriptor>();

			for (int i = 0; i < HComponents.Length; i++)
			{
				AbstractHComponentDescriptor HComp = HComponents[i];
				string ID = HComp.GetType().ToString();

				string strComponent;

				if (DescriptorToComponent.TryGetValue(ID, out strComponent))
				{
					string[] componentNameList = strComponent.Split(',');
					for (int k = 0; k < componentNameList.Length; k++)
					{
						// Every component goes on the dashboard root and is initialised with its
						// own descriptor.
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

        GameObject SpawnDashboard()
        {
            // The pivot is spawned before the mode check, so it exists in both modes.
            var vrPivot = SpawnPivot();

            var dashboard = globalVrService.IsVR() ? vehicleService.StaticInfo.HudData.vehicleDashboardVR : vehicleService.StaticInfo.HudData.vehicleDashboard;
            var instance = container.InstantiatePrefab(dashboard);
            // Desktop mode parents the dashboard to this screen with transform.parent, which keeps
            // the world pose.
            if (globalVrService.IsVR() == false)
                instance.transform.parent = transform;
            else
                SetVRPivot(vrPivot, instance);

            return instance;
        }

        GameObject SpawnPivot()
        {
            var pivot = vehicleService.StaticInfo.HudData.pivotDashboardVR;
            var instance = container.InstantiatePrefab(pivot);
            // The local pose is saved because assigning transform.parent keeps the world pose.
            // Restoring it places the pivot at the prefab's offset from its new parent.
            var posLocal = instance.transform.localPosition;
            var rotLocal = instance.transform.localRotation;
            HandlebarDescriptor hD = vehicleService.MainVehicle.Model3D.GetComponent<HandlebarDescriptor>();
            // A HandlebarDescriptor on the model puts the pivot under its handlebar transform.
            // Otherwise the pivot goes under the model root.
            if (hD != null)
                instance.transform.parent = hD.handlebar;
            else
                instance.transform.parent = vehicleService.MainVehicle.Model3D.transform;

            instance.transform.localPosition = posLocal;
            instance.transform.localRotation = rotLocal;
            return instance;
        }

        void SetVRPivot(GameObject vrPivot, GameObject instance)
        {
            // Same save-and-restore as SpawnPivot, with scale included, so the dashboard keeps its
            // prefab offset relative to the pivot.
            var posLocal = instance.transform.localPosition;
            var rotLocal = instance.transform.localRotation;
            var sclLocal = instance.transform.localScale;
            instance.transform.parent = vrPivot.transform;
            instance.transform.localPosition = posLocal;
            instance.transform.localRotation = rotLocal;
            instance.transform.localScale = sclLocal;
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
