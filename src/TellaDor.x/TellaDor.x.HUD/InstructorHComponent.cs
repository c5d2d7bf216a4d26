using UnityEngine;

// The project's instructor-station HUD category (bus, wind, traffic...): when shown it asks the subclass whether its
// category applies to the current vehicle/product (CheckCategoryAvailability sets Available); an unavailable
// category is hidden and its button disabled, an available one is shown.
namespace TellaDor.HUD
{
    public abstract class InstructorHComponent : AbstractHComponent
    {
        public bool Available { get; protected set; } = true;

        protected abstract void CheckCategoryAvailability();

        public override void ShowComponent(object screenData)
        {
            CheckCategoryAvailability();

            AbstractHComponentDescriptor descriptor = ComponentDescriptor as AbstractHComponentDescriptor;
            if (descriptor != null && descriptor.categoryComponent.CategoryButton != null)
                descriptor.categoryComponent.CategoryButton.interactable = Available;

            if (Available)
                ShowComponent();
            else
                HideComponent();
        }
    }
}
