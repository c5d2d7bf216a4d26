using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_Configuration: the Inspector-filled references of its HUD component (HCOM_Configuration),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_Configuration : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup GridGameObject;
        public Button CancelButton;
        public Button AcceptButton;
    }
}
