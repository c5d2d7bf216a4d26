using UnityEngine;

// The project's culled scene object: shown while a culling camera is within the distance of its level of detail,
// hidden beyond it. The culling manager decides; subclasses say what showing and hiding means.
namespace Core.CullingSystem.Behaviours
{
    public abstract class BaseCullingBehaviour : MonoBehaviour
    {
        public LodLevel lodLevel = LodLevel.Level0;

        public bool IsVisible { get; private set; } = true;

        public void SetVisible(bool visible)
        {
            if (visible == IsVisible)
                return;
            IsVisible = visible;
            OnVisibilityChanged(visible);
        }

        protected abstract void OnVisibilityChanged(bool visible);
    }
}
