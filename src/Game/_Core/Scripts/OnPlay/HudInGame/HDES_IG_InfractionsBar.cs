using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_InfractionsBar: the Inspector-filled references of its HUD component (HCOM_IG_InfractionsBar),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_InfractionsBar : AbstractHComponentDescriptor
    {
        public Image[] infractionBars;
        public Text counterInfraction;
        public Image[] errorBars;
        public Text counterError;
    }
}
