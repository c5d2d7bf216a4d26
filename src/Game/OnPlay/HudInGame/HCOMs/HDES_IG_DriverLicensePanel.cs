using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_DriverLicensePanel: the Inspector-filled references of its HUD component (HCOM_IG_DriverLicensePanel),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_DriverLicensePanel : AbstractHComponentDescriptor
    {
        public Text licensePoints;
        public List<GameObject> bars;
    }
}
