using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_LoginMenu: the Inspector-filled references of its HUD component (HCOM_LoginMenu),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_LoginMenu : AbstractHComponentDescriptor
    {
        public Button updateButton;
        public Button configurationButton;
        public Button loginButton;
        public Text warningTitle;
        public Text statusInfoDownload;
    }
}
