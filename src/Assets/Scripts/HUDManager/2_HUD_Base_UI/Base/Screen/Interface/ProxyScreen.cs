/*
 * Presents several prefab screens as one screen. Each prefab name gets a slot in m_screens, and
 * most calls fan out to every slot, first creating any empty slot through CreateScreen. Queries
 * such as selected objects and background settings are answered by the first screen alone. Screens
 * that implement ICanShowMessages are tracked in canShowMessageScreens, which InitializeScreen
 * fills and ShowScreen tops up, and message calls go only to that list. CreateScreen logs and
 * returns null when a prefab fails, so a slot can stay empty and is retried by the next call that
 * fills slots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TellaDor.HUD
{
    public class ProxyScreen : IHScreen, IScreenHasSelectableObject, IStackable, ICanShowMessages
    {
        public bool DebugMode { get; set; }
        public bool StaticScreen { get; set; }

        public GameObject firstSelectableObject
        {
            get { return defaultScreen.firstSelectableObject; }
            // Assignments are ignored; the value always comes from the first screen.
            set { }
        }
        public GameObject lastSelectedObject
        {
            get { return defaultScreen.lastSelectedObject; }
            set { }
        }
        public GameObject defaultSelectedObjectInScreen
        {
            get { return defaultScreen.defaultSelectedObjectInScreen; }
        }

        public AbstractHScreen defaultScreen
        {
            // With no prefab names the array is empty, and index 0 throws.
            get { return screens[0]; }
        }

        public AbstractHScreen[] screens
        {
            get
            {
                // Empty slots are filled here only when the first slot is empty, and screens
                // created this way are not added to canShowMessageScreens.
                if (m_screens.Length != 0 && m_screens[0] == null)
                {
                    for (int i = 0; i < prefabsNames.Length; i++)
                    {
                        if(m_screens[i]==null) m_screens[i] = CreateScreen(prefabsNames[i]);
                    }
                }
                return m_screens;
            }
            private set { m_screens = value; }
        }

        protected List<ICanShowMessages> canShowMessageScreens;

        private AbstractHScreen[] m_screens;

        private readonly IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
        private readonly string logTag = typeof(ProxyScreen).ToString();

        protected IGUIService guiManager;
        protected string[] prefabsNames;

        public ProxyScreen(IGUIService guiManager, string[] prefabsNames)
        {
            this.guiManager = guiManager;
            this.prefabsNames = prefabsNames;
            // Slots start empty; prefabsNames and m_screens share indexes for the object's
            // lifetime.
            m_screens = new AbstractHScreen[prefabsNames.Length];
            canShowMessageScreens = new List<ICanShowMessages>(prefabsNames.Length);
        }

        /// <summary>
        /// Calling this before ShowScreen registers message-capable screens up front. Filled slots
        /// are skipped, so repeated calls add no duplicate entries.
        /// </summary>
        public virtual void InitializeScreen()
        {
            for (int i = 0; i < prefabsNames.Length; i++)
            {
                if (m_screens[i] == null)
                {
                    var screen = CreateScreen(prefabsNames[i]);
                    m_screens[i] = screen;
                    if (screen is ICanShowMessages)
                        canShowMessageScreens.Add((ICanShowMessages) screen);
                }
            }
        }

        public void ShowScreen(object screenData)
        {
            for (int i = 0; i < prefabsNames.Length; i++)
            {
                if (m_screens[i] == null) m_screens[i]=CreateScreen(prefabsNames[i]);
                m_screens[i].ShowScreen(screenData);
                // Contains keeps a screen from being added twice when InitializeScreen already
                // registered it.
                if (m_screens[i] is ICanShowMessages && !canShowMessageScreens.Contains((ICanShowMessages) m_screens[i])) canShowMessageScreens.Add((ICanShowMessages) m_screens[i]);
            }
            // Focus moves to the first screen's default object only after every screen has been
            // shown.
            if (defaultSelectedObjectInScreen != null)
            {
                EventSystem.current.SetSelectedGameObject(defaultSelectedObjectInScreen);
            }
        }

        public void HideScreen()
        {
            for (int i = 0; i < prefabsNames.Length; i++)
            {
                if (m_screens[i] == null) m_screens[i] = CreateScreen(prefabsNames[i]);
                m_screens[i].HideScreen();
            }
        }

        public void GoBack()
        {
            for (int i = 0; i < prefabsNames.Length; i++)
            {
                if (m_screens[i] == null) m_screens[i] = CreateScreen(prefabsNames[i]);
                m_screens[i].GoBack();
            }
        }

        public void GoFront()
        {
            for (int i = 0; i < prefabsNames.Length; i++)
            {
                if (m_screens[i] == null) m_screens[i] = CreateScreen(prefabsNames[i]);
                m_screens[i].GoFront();
            }
        }

        public void ShowComponent(string id)
        {
            for (int i = 0; i < prefabsNames.Length; i++)
            {
                if (m_screens[i] == null) m_screens[i] = CreateScreen(prefabsNames[i]);
                m_screens[i].ShowComponent(id);
            }
        }

        public void HideComponent(string id)
        {
            for (int i = 0; i < prefabsNames.Length; i++)
            {
                if (m_screens[i] == null) m_screens[i] = CreateScreen(prefabsNames[i]);
                m_screens[i].HideComponent(id);
            }
        }

        public bool MustShowMonitorBackground()
        {
            return defaultScreen.MustShowMonitorBackground();
        }

        public string GetMaterialBackgroundName()
        {
            return defaultScreen.GetMaterialBackgroundName();
        }

        public void RegisterComponent(IHComponent component)
        {
            for (int i = 0; i < prefabsNames.Length; i++)
            {
                if (m_screens[i] == null) m_screens[i] = CreateScreen(prefabsNames[i]);
                m_screens[i].RegisterComponent(component);
            }
        }

        [Obsolete("Usar ShowMessage(IHUDMessage)")]
        public void ShowMessage()
        {
            // Null entries are dropped through CollectionUtils first, so they are not called.
            CollectionUtils.RemoveAllNulls(canShowMessageScreens);
            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].ShowMessage();
            }
        }

        [Obsolete("Usar ShowMessage(IHUDMessage)")]
        public void ShowMessage(string message)
        {
            CollectionUtils.RemoveAllNulls(canShowMessageScreens);
            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].ShowMessage(message);
            }
        }

        public void ShowMessage(IHUDMessage message)
        {
            CollectionUtils.RemoveAllNulls(canShowMessageScreens);
            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].ShowMessage(message);
            }
        }

        /// <summary>
        /// Unlike the other fan-out methods, this walks m_screens directly and skips empty slots
        /// instead of creating them.
        /// </summary>
        public void HideMessage()
        {
            for (int i = 0; i < m_screens.Length; i++)
            {
                if (m_screens[i] is ICanShowMessages)
                {
                    ((ICanShowMessages) m_screens[i]).HideMessage();
                }
            }
        }
        /// <summary>
        /// Instantiates the prefab resource through guiManager.Container and initializes its
        /// AbstractHScreen. Any exception, including the one raised when the prefab has no such
        /// component, is logged, and null is returned.
        /// </summary>
        protected AbstractHScreen CreateScreen(string prefabName)
        {
            AbstractHScreen component = null;
            try
            {
                GameObject screenGO = guiManager.Container.InstantiatePrefabResource(prefabName);
                component = screenGO.GetComponent<AbstractHScreen>();
                component.InitializeScreen();
            }
            catch (Exception e)
            {
                logger.LogException(e);
                logger.LogError(logTag, $"Cannot create screen from prefab {prefabName}");
            }

            return component;
        }

        public int GetMonitorIndexForThisScreen()
        {
            // A proxy reports -1 for its monitor index.
            return -1;
        }

    }
}
