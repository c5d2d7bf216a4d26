using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>Saves the settings of every open window that keeps some (BaseWindow.DoSave) under one name.</summary>
    public class SaveWindow : BaseWindow
    {
        private Vector2 size = new Vector2(250, 100);
        private string saveName = "PerformanceDebugger";

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            saveName = GUILayout.TextField(saveName);
            if (GUILayout.Button("Save") && !string.IsNullOrEmpty(saveName))
            {
                foreach (BaseWindow window in GetComponents<BaseWindow>())
                {
                    if (window != this)
                        window.DoSave(saveName);
                }
            }
        }
    }
}
