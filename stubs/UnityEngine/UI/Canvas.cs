// Stand-in for Unity (UnityEngine): Canvas and CanvasGroup, holders of their settings, and RectTransformUtility.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int targetDisplay { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>Whether a screen point falls in the rect, for a screen-space overlay canvas (screen and world coincide):
        /// the point is brought into the rect's local space and tested against the rect placed by its size and pivot.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect == null) return false;
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Vector2 size = rect.sizeDelta, pivot = rect.pivot;
            float xMin = -pivot.x * size.x, yMin = -pivot.y * size.y;
            return local.x >= xMin && local.x <= xMin + size.x && local.y >= yMin && local.y <= yMin + size.y;
        }
    }
}
