using System;
using System.Collections.Generic;
using CodeStage.AdvancedFPSCounter;
using FENVENIA.PerformanceDebugger.Windows;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger
{
    /// <summary>
    /// Host of the performance debugger: a key shows or hides its menu, where the windows of WindowsID are listed by
    /// category and opened or closed. Each window is added to the host's object through the scene's container
    /// (ScenePerformanceDebugger) when there is one, so the windows' services are injected, and gets its id as its
    /// IMGUI window index. The FPS counter (afps) is shared with the FPS window.
    /// </summary>
    public class PerformanceDebuggerManager : MonoBehaviour
    {
        public AFPSCounter afps;

        [SerializeField] private KeyCode toggleKey = KeyCode.F12;

        [InjectOptional] private DiContainer container;

        private const int MenuWindowId = 9999;
        private readonly Dictionary<WindowsID.Id, BaseWindow> openWindows = new Dictionary<WindowsID.Id, BaseWindow>();
        private Rect menuRect = new Rect(10f, 10f, 220f, 600f);
        private Vector2 menuScroll;
        private bool menuVisible;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject); // the debugger stays over the scenes, each ScenePerformanceDebugger hands it its container
            if (afps == null)
                afps = GetComponent<AFPSCounter>();
            if (afps == null)
                afps = gameObject.AddComponent<AFPSCounter>();
        }

        private void Update()
        {
            if (Input.GetKeyDown(toggleKey))
                menuVisible = !menuVisible;
        }

        private void OnGUI()
        {
            if (menuVisible)
                menuRect = GUILayout.Window(MenuWindowId, menuRect, DrawMenu, "Performance Debugger");
        }

        private void DrawMenu(int windowId)
        {
            menuScroll = GUILayout.BeginScrollView(menuScroll);
            foreach (WindowsID.Category category in WindowsID.AllCategories())
            {
                if (category == WindowsID.Category.None)
                    continue;

                GUILayout.Label(category.ToString());
                foreach (WindowsID.Id id in WindowsID.GetIdsForCategory(category))
                {
                    bool open = openWindows.ContainsKey(id);
                    if (GUILayout.Toggle(open, id.ToString()) != open)
                        SetWindowOpen(id, !open);
                }
            }
            GUILayout.EndScrollView();
            GUI.DragWindow();
        }

        private void SetWindowOpen(WindowsID.Id id, bool open)
        {
            BaseWindow window;
            if (!open)
            {
                if (openWindows.TryGetValue(id, out window))
                {
                    openWindows.Remove(id);
                    Destroy(window);
                }
                return;
            }

            Type type = WindowsID.GetTypeForId(id);
            DiContainer windowContainer = SceneContainer();
            window = windowContainer != null
                ? (BaseWindow)windowContainer.InstantiateComponent(type, gameObject)
                : (BaseWindow)gameObject.AddComponent(type);
            window.windowIndex = (int)id;
            openWindows[id] = window;
        }

        private DiContainer SceneContainer()
        {
            ScenePerformanceDebugger scene = FindObjectOfType<ScenePerformanceDebugger>();
            if (scene != null && scene.sceneContainer != null)
                return scene.sceneContainer;
            return container;
        }
    }
}
