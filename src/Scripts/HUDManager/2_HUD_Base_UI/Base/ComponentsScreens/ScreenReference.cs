/*
 * Serializable record linking a screen identifier to several prefab paths.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    [System.Serializable]
    public class ScreenReference
    {
        [SerializeField]
        public string id;
        [SerializeField]
        public string[] prefabPath;
    }
}
