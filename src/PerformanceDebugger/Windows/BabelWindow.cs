using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>Babel, the input system: its layouts (one enabled at a time) and the input maps of the player, each
    /// enabled or disabled.</summary>
    public class BabelWindow : BaseWindow
    {
        [Inject] private IInputMapService inputMapService;

        private Vector2 size = new Vector2(300, 400);
        private Vector2 scroll;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);

            GUILayout.Label("Layouts");
            foreach (string layout in inputMapService.GetAllLayouts())
            {
                bool enabled = inputMapService.IsLayoutEnabled(layout);
                if (GUILayout.Toggle(enabled, layout) && !enabled)
                    inputMapService.SetLayoutEnabled(layout);
            }

            GUILayout.Label("Maps");
            foreach (string map in inputMapService.GetAllAssignedMaps())
            {
                bool enabled = inputMapService.IsMapEnabled(map);
                if (GUILayout.Toggle(enabled, map) != enabled)
                    inputMapService.SetMapEnabled(map, !enabled);
            }

            GUILayout.EndScrollView();
        }
    }
}
