using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// A HUD element (button, field, digit...) that a HUD component fills with data and places in its navigation.
    /// </summary>
    public abstract class HWidget : MonoBehaviour
    {
        private Navigation _keyNavegation;

        public virtual AbstractHComponent ParentComponent { get; set; }

        public IHScreen ContainerScreen { get; set; }

        // The keyboard/controller navigation of the widget, handed on to its selectable.
        public Navigation KeyNavegation
        {
            get { return _keyNavegation; }
            set
            {
                _keyNavegation = value;
                Selectable selectable = GetComponent<Selectable>();
                if (selectable != null) selectable.navigation = value;
            }
        }

        // The scroll view the widget sits in, if any.
        public ScrollRect UIDragScrollViewComponent
        {
            get { return GetComponentInParent<ScrollRect>(); }
        }

        public abstract void ApplyData(object data);

        public abstract void RefreshData(object data);
    }
}
