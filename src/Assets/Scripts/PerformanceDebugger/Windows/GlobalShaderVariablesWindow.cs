/*
 * Shows a scrollable debug window that hands the window position to GlobalShaderVariables for
 * drawing, calls its UpdateValues, and offers a shader warm-up button.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class GlobalShaderVariablesWindow : BaseWindow
    {
        private Vector2 scrollPosition = Vector2.zero;
        private Vector2 size = new Vector2(450, 400);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            // The returned offset is stored back so scrolling persists between GUI calls.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            Assets.configuration.scenes.Scripts.GlobalShaderVariables.DrawVariables(windowPosition);
            Assets.configuration.scenes.Scripts.GlobalShaderVariables.UpdateValues();

            // WarmupAllShaders can stall the frame it runs in.
            if (GUILayout.Button("WarmUp"))
                Shader.WarmupAllShaders();

            GUILayout.EndScrollView();
        }
    }
}
