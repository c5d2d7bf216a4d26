using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// How a monitor's background shows: the monitor in use, another monitor, or nothing.
    /// </summary>
    public enum BackgroundStates
    {
        Blank,
        Passive,
        Active
    }

    /// <summary>
    /// One HUD monitor (one per HUD position): its place and the offsets the monitor settings apply, its background
    /// and its logo.
    /// </summary>
    public class HUDMonitor : MonoBehaviour
    {
        public int Id;

        public Vector3 m_localPosition;
        public Vector3 m_offsetPosition;
        public Vector3 m_offsetScale;

        public GameObject activeBackground;
        public GameObject passiveBackground;
        public List<GameObject> backgroundLayers = new List<GameObject>();
        public Image logo;

        public BackgroundStates Background { get; private set; }

        public void setBackground(BackgroundStates state)
        {
            Background = state;
            if (activeBackground != null) activeBackground.SetActive(state == BackgroundStates.Active);
            if (passiveBackground != null) passiveBackground.SetActive(state == BackgroundStates.Passive);
        }

        // Shows the background layer named after the material and hides the others.
        public void ActivateBackgroundLayers(string materialName)
        {
            foreach (GameObject layer in backgroundLayers)
            {
                if (layer != null) layer.SetActive(layer.name == materialName);
            }
        }

        public void setLogo(Sprite logoSprite)
        {
            if (logo == null) return;
            logo.sprite = logoSprite;
            logo.gameObject.SetActive(logoSprite != null);
        }
    }
}
