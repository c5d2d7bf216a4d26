/*
 * Keeps an on-demand snapshot of the scene's GameObjects and shows their names as a scrollable
 * list, filtered by a text box. The list is filled only when the build button is pressed, so
 * objects created later stay hidden until it is pressed again. PrintWindow reads that same
 * snapshot on every GUI pass.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class HierachyWindow : BaseWindow
    {

        List<GameObject> allGos = new List<GameObject>();
        private Vector2 scroll = Vector2.zero;
        private string filter = string.Empty;

        protected override Vector2 WindowSize() => new Vector2(250, 400);

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Build Hierachy!"))
            {
                BuildHierachy();
            }
            filter = GUILayout.TextArea(filter);
            GUILayout.EndHorizontal();

            scroll = GUILayout.BeginScrollView(scroll);


            foreach (var go in allGos)
            {
                if (!AccomplishFilter(go)) continue;

                GUILayout.BeginHorizontal();
                GUILayout.Label(go.name);
                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Matches a case-insensitive substring of the name; an empty filter matches every name.
        /// </summary>
        private bool AccomplishFilter(GameObject go) => go.name.ToLowerInvariant().Contains(filter.ToLowerInvariant());

        private void BuildHierachy()
        {
            allGos.Clear();
            allGos = GameObject.FindObjectsOfType<GameObject>().ToList();
        }
    }
}
