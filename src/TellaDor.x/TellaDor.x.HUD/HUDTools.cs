using UnityEngine;

// The project's HUD helpers: activating HUD objects, and adding or destroying the children of a HUD container.
namespace TellaDor.HUD
{
    public static class HUDTools
    {
        public static void SetActive(GameObject go, bool state)
        {
            if (go != null && go.activeSelf != state)
                go.SetActive(state);
        }

        public static bool GetActive(GameObject go)
        {
            return go != null && go.activeInHierarchy;
        }

        /// <summary>Instantiates the prefab as the last child of parent, keeping the prefab's local layout.</summary>
        public static GameObject AddChild(GameObject parent, GameObject prefab)
        {
            GameObject child = Object.Instantiate(prefab);
            child.name = prefab.name;
            if (parent != null)
            {
                child.transform.SetParent(parent.transform, false);
                child.layer = parent.layer;
            }
            return child;
        }

        public static void DestroyChildren(Transform parent)
        {
            if (parent == null) return;
            for (int i = parent.childCount - 1; i >= 0; --i)
            {
                GameObject child = parent.GetChild(i).gameObject;
                child.SetActive(false);
                Object.Destroy(child);
            }
        }

        public static void DestroyImmediate(GameObject go)
        {
            if (go == null) return;
            go.transform.SetParent(null, false);
            Object.DestroyImmediate(go);
        }
    }
}
