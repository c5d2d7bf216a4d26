using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_Bus: the Inspector-filled references of its HUD component (HCOM_PI_Bus),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_Bus : AbstractHComponentDescriptor
    {
        public Selectable StopRequestedForCommonSelectable;
        public Selectable UploadRequestedForCommonSelectable;
        public Selectable StopRequestedForHandicappedSelectable;
        public Selectable UploadRequestedForHandicappedSelectable;
        public Selectable ReleaseRequestsSelectable;
    }
}
