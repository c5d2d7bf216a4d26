using UnityEngine;

// The project's performance-debugger window: a draggable IMGUI window of the size the window asks for, whose
// content PrintWindow draws each GUI pass; DoStart/DoOnGUI/DoEnd hook the component's start, GUI pass and end,
// DoSave writes the window's settings to a file.
namespace FENVENIA.PerformanceDebugger.Windows
{
    public abstract class BaseWindow : MonoBehaviour
    {
        private Rect windowRect;

        protected abstract Vector2 WindowSize();

        protected abstract void PrintWindow();

        protected virtual void DoStart() { }

        protected virtual void DoOnGUI() { }

        protected virtual void DoEnd() { }

        public virtual void DoSave(string fileName) { }

        private void Start()
        {
            Vector2 size = WindowSize();
            windowRect = new Rect(10f, 10f, size.x, size.y);
            DoStart();
        }

        private void OnGUI()
        {
            windowRect = GUILayout.Window(GetInstanceID(), windowRect, DrawWindow, GetType().Name);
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
