using TellaDor.HUD;
using UnityEngine;
using UnityEngine.EventSystems;

// The project's GUI manager component of the simulator and Training-Manager GUI prefabs (GlobalInstaller loads it
// from Resources "ObrirexCarGUIManager" / "TMGUIManager"). Its screens, popups and animations come from the
// product's GUI manager configuration (parsed by the base); the GUI starts with no screen shown, hiding every
// screen goes to the empty screen, and popups open with the default blocking popup.
namespace TellaDor.Services
{
    public class PseudoSimescarGUIService : TellaDorGUIService
    {
        private const string NULL_SCREEN = "EmptyScreen";
        private const string SPLASH_SCREEN = "SplashScreen";
        private const string DEFAULT_POPUP = "DefaultBlockPopupPrefab";

        public override void ConfigureStateMachine()
        {
            m_currentScreen = null;
        }

        public override ProxyScreen GetInitialScreenState()
        {
            return GetNullScreenState();
        }

        public override ProxyScreen GetNullScreenState()
        {
            ProxyScreen screen;
            if (screenRegistry != null && screenRegistry.TryGetValue(GetNullScreenName(), out screen))
                return screen;
            return null;
        }

        public override void HideAllScreens()
        {
            if (GetNullScreenState() != null)
            {
                ChangeScreen(GetNullScreenName());
                return;
            }

            if (m_currentScreen != null)
            {
                m_currentScreen.HideScreen();
                m_currentScreen = null;
            }
        }

        public override string GetDefaultPopupPrefabKey()
        {
            return DEFAULT_POPUP;
        }

        public override string GetNullScreenName()
        {
            return NULL_SCREEN;
        }

        public override string GetSplashScreenName()
        {
            return SPLASH_SCREEN;
        }

        // The Training-Manager editor drives the GUI with the mouse and the keyboard: the GUI's event system gets a
        // standalone input module, which becomes its only enabled input module.
        public void EnableStandaloneInput()
        {
            EventSystem eventSystem = GetComponentInChildren<EventSystem>(true);
            if (eventSystem == null)
                eventSystem = EventSystem.current;
            if (eventSystem == null)
                return;

            StandaloneInputModule standalone = eventSystem.GetComponent<StandaloneInputModule>();
            if (standalone == null)
                standalone = eventSystem.gameObject.AddComponent<StandaloneInputModule>();

            foreach (BaseInputModule module in eventSystem.GetComponents<BaseInputModule>())
                module.enabled = module == standalone;
        }
    }
}
