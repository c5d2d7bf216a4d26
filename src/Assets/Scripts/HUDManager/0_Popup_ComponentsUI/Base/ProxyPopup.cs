/*
 * Delays building a popup prefab until it is first needed, and forwards popup calls to the real
 * panel once it exists. Reading popupPanel calls CreatePopup when the backing field is null, so
 * the Show overloads and firtSelectedObject instantiate the prefab on demand. CreatePopup takes
 * the IPopupPanel component from the new instance, passes it this proxy's GUI service and stores
 * it. Close closes and destroys the instance's game object, then clears the field so a later
 * access builds a new one.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TellaDor.HUD
{
    public class ProxyPopup : IPopupPanel, IStackable
    {
        public IGUIService guiManager { get; set; }

        private IPopupPanel m_popupPanel;
        public IPopupPanel popupPanel
        {
            get
            {
                if (m_popupPanel == null) CreatePopup(prefabName);
                return m_popupPanel;
            }
            private set { m_popupPanel = value; }
        }

        private string prefabName;

        public ProxyPopup(IGUIService guiManager, string prefabName)
        {
            this.guiManager = guiManager;
            this.prefabName = prefabName;
        }

        public void Show(IPopupData data)
        {
            if (popupPanel == null)
            {
                popupPanel = CreatePopup(prefabName);
            }
            popupPanel.Show(data);
        }

        public void Show(IPopupData data, Func<string, bool> callback)
        {
            if (popupPanel == null)
            {
                popupPanel= CreatePopup(prefabName);
            }
            popupPanel.Show(data, callback);
        }

        public void Close()
        {
            if (popupPanel != null) popupPanel.Close();
            HUDTools.DestroyImmediate(((MonoBehaviour) popupPanel).gameObject);
            // Clearing the field makes the next read of popupPanel instantiate a fresh copy of the
            // prefab.
            popupPanel = null;
        }

        public void GoBack()
        {
            // GoBack and GoFront read the backing field rather than the property, so they do
            // nothing when no instance exists instead of creating one.
            if (m_popupPanel!=null) m_popupPanel.GoBack();
        }

        public void GoFront()
        {
            if (m_popupPanel != null) m_popupPanel.GoFront();
        }

        public GameObject firtSelectedObject
        {
            get
            {
                return popupPanel.firtSelectedObject;
            }
        }

        protected IPopupPanel CreatePopup(string prefabName)
        {
            // The prefab is loaded by resource name through the GUI service's container, and the
            // root must carry an IPopupPanel component.
            var newPopup = guiManager.Container.InstantiatePrefabResource(prefabName);
            var popup = (IPopupPanel) newPopup.GetComponent(typeof(IPopupPanel));
            popup.guiManager = guiManager;
            popupPanel = popup;
            return popup;
        }

    }

}
