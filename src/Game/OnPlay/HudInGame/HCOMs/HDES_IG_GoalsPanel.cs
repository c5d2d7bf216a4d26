using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_GoalsPanel: the Inspector-filled references of its HUD component (HCOM_IG_GoalsPanel),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_GoalsPanel : AbstractHComponentDescriptor
    {
        public List<HUDGoalItem> goals;
    }
}
