/*
 * Shows a debug window that loads every Material under the Resources path "Performance
 * Debugger/OverrideMaterials" when it starts. It draws one button per material inside a scroll
 * view. Pressing a button puts that material into every material slot of every renderer that
 * FindObjectsOfType returns. A text field and an "Apply To Trees" button sit below the list.
 */
using UnityEngine;
using UnityEngine.Experimental.TerrainAPI;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class MaterialsWindow : BaseWindow
    {
        private Vector2 scroll;
        private Material[] materials;
        private string indexString = "0";

        protected override Vector2 WindowSize() => new Vector2(300, 250);

        protected override void DoStart()
        {
            materials = Resources.LoadAll<Material>("Performance Debugger/OverrideMaterials");
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);

            foreach (Material material in materials)
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("Override All Materials With " + material.name))
                    OverrideMaterials(material);
                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            indexString = GUILayout.TextField(indexString);
            if (GUILayout.Button("Apply To Trees"))
                ApplyTrees(int.Parse(indexString));

            GUILayout.EndHorizontal();
        }

        private void ApplyTrees(int index)
        {
            
        }

        private void OverrideMaterials(Material material)
        {

            foreach (var renderer in FindObjectsOfType<Renderer>())
            {
                // The sharedMaterials getter returns a copy of the array. The slots are therefore
                // filled on that copy and written back afterwards, because editing the copy alone
                // would leave the renderer unchanged.
                var sharedMaterials = renderer.sharedMaterials;
                
                for (var index = 0; index < sharedMaterials.Length; index++)
                {
                    sharedMaterials[index] = material;
                }

                // The previous materials are not stored anywhere in this class, so this window
                // cannot undo the swap.
                renderer.sharedMaterials = sharedMaterials;
            }
        }
    }
}
