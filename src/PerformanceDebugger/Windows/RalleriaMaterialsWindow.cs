/*
 * Builds a debug window of buttons, one per material from the "RalleriaSandra" Resources folder
 * plus the main vehicle's current first material. Each button puts its material into slot 0 of the
 * vehicle model's first child renderer. DoStart fills the list, renderer and array that the other
 * methods read, so it must run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class RalleriaMaterialsWindow : BaseWindow
    {
        private Vector2 scroll;

        [Inject] private VehicleDynamics.IVehicleService _vehicleService;

        private List<Material> _materials = new List<Material>();

        private Renderer _renderer;
        private Material[] _materialsRender;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 250);
        }

        protected override void DoStart()
        {
            _materials = Resources.LoadAll<Material>("RalleriaSandra").ToList();
            _renderer = _vehicleService.MainVehicle.Model3D.GetComponentInChildren<Renderer>();
            // The renderer's starting material is added last, so a button to put it back stays
            // after any override.
            _materials.Add(_renderer.sharedMaterials[0]);
            _materialsRender = _renderer.sharedMaterials;
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            foreach (var material in _materials)
            {
                GUILayout.BeginHorizontal();
                {
                    if (GUILayout.Button("Override Ralleria Materials With " + material.name))
                        OverrideMaterials(material);
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
        }

        private void OverrideMaterials(Material material)
        {
            _materialsRender[0] = material;
            // Unity returns sharedMaterials as a copy, so the edited array has to be assigned back
            // for the swap to show.
            _renderer.sharedMaterials = _materialsRender;
        }
    }
}
