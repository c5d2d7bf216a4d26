using UnityEngine;

// The project's performance-debugger window: a draggable IMGUI window of the size the window asks for, whose
// content PrintWindow draws each GUI pass; DoStart/DoOnGUI/DoEnd hook the component's start, GUI pass and end,
// DoSave writes the window's settings to a file. windowIndex is the window's IMGUI id (PerformanceDebuggerManager
// gives each window its WindowsID), windowPosition its place on screen (the windows it opens sit beside it).
namespace FENVENIA.PerformanceDebugger.Windows
{
    public abstract class BaseWindow : MonoBehaviour
    {
        protected internal int windowIndex;
        protected Rect windowPosition;

        protected abstract Vector2 WindowSize();

        protected abstract void PrintWindow();

        protected virtual void DoStart() { }

        protected virtual void DoOnGUI() { }

        protected virtual void DoEnd() { }

        public virtual void DoSave(string fileName) { }

        private void Start()
        {
            Vector2 size = WindowSize();
            float offset = 20f * (windowIndex % 20);
            windowPosition = new Rect(10f + offset, 10f + offset, size.x, size.y);
            DoStart();
        }

        private void OnGUI()
        {
            windowPosition = GUILayout.Window(windowIndex, windowPosition, DrawWindow, GetType().Name);
            DoOnGUI();
        }

        private void DrawWindow(int windowId)
        {
            PrintWindow();
            GUI.DragWindow();
        }

        private void OnDestroy()
        {
            DoEnd();
        }
    }
}
