using UnityEngine;
using UnityEngine.SceneManagement;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>The loaded scenes, the active one marked, and the number of objects at each scene's root.</summary>
    public class ScenesWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 250);
        private Vector2 scroll;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            Scene active = SceneManager.GetActiveScene();
            scroll = GUILayout.BeginScrollView(scroll);
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                GUILayout.Label(string.Format("{0}{1} ({2} root objects)", scene == active ? "* " : "", scene.name, scene.GetRootGameObjects().Length));
            }
            GUILayout.EndScrollView();
        }
    }
}
