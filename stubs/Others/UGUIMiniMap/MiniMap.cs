// Stand-in for the UGUI MiniMap asset (namespace minimap, bl_MMItemInfo): the map that, once given its UI root, shows
// an icon for each item created on it and keeps the icon where the item's target stands, seen from above the map's centre.
using System.Collections.Generic;
using UnityEngine;

// What an icon on the map follows.
[System.Serializable]
public class bl_MMItemInfo
{
    public Transform Target;
}

namespace minimap
{
    public class LogicMinimap : MonoBehaviour
    {
        public RectTransform MMUIRoot;
        public Canvas MapCanvas;
        public MinimapDragArea DragArea;
        // Metres of the world across the width of MMUIRoot.
        public float WorldSpace = 1000f;

        readonly List<KeyValuePair<bl_MMItemInfo, RectTransform>> items = new List<KeyValuePair<bl_MMItemInfo, RectTransform>>();

        // Makes the map ready to hold icons: the icons made before are dropped.
        public void Init()
        {
            foreach (var item in items) Destroy(item.Value.gameObject);
            items.Clear();
        }

        public GameObject CreateNewItem(bl_MMItemInfo item)
        {
            var icon = new GameObject("MiniMapItem", typeof(RectTransform));
            var rect = icon.GetComponent<RectTransform>();
            rect.SetParent(MMUIRoot, false);
            items.Add(new KeyValuePair<bl_MMItemInfo, RectTransform>(item, rect));
            Place(item, rect);
            return icon;
        }

        void Update()
        {
            foreach (var item in items) Place(item.Key, item.Value);
        }

        // The icon goes to the target's ground position from the map's centre, scaled to the root's width.
        void Place(bl_MMItemInfo item, RectTransform icon)
        {
            if (item.Target == null || MMUIRoot == null) return;
            Vector3 offset = item.Target.position - transform.position;
            float scale = MMUIRoot.rect.width / WorldSpace;
            icon.anchoredPosition = new Vector2(offset.x * scale, offset.z * scale);
        }
    }

    // The part of the map the user drags to move it.
    public class MinimapDragArea : MonoBehaviour
    {
    }

    // A point of interest of the scene, shown on the map with its item info.
    public class PointOfInterestDescriptor : MonoBehaviour
    {
        public bl_MMItemInfo ItemInfo;
    }
}
