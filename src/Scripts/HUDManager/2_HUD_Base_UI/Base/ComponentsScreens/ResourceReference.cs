/*
 * Serializable pair linking an identifier to one prefab path.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    [System.Serializable]
    public class ResourceReference
    {
        [SerializeField]
        public string id;
        [SerializeField]
        public string prefabPath;
    }
}
