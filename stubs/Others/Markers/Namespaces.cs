// Stand-in for outside libraries and DLLs whose namespaces src imports without using anything from them:
// I2 Localization (I2.Loc), Ookii Dialogs, AVPro Video (RenderHeads.Media.AVProVideo), MyBox, MoreMountains Tools,
// Boomlagoon JSON, Crosstales File Browser (Crosstales.FB.Util), Unity Standard Assets image effects.
namespace I2.Loc { internal static class NamespaceMarker { } }
namespace Ookii.Dialogs { internal static class NamespaceMarker { } }
namespace RenderHeads.Media.AVProVideo { internal static class NamespaceMarker { } }
namespace MyBox { internal static class NamespaceMarker { } }
namespace MoreMountains.Tools { internal static class NamespaceMarker { } }
namespace Boomlagoon.JSON { internal static class NamespaceMarker { } }
namespace Crosstales.FB.Util { internal static class NamespaceMarker { } }
namespace UnityStandardAssets.ImageEffects { internal static class NamespaceMarker { } }

// The maker's DLLs whose namespaces src imports without using anything from them.
namespace SystemInterface { internal static class NamespaceMarker { } }
namespace Simu_mp { internal static class NamespaceMarker { } }
namespace DebugTools { internal static class NamespaceMarker { } }
namespace DynamicWaterNativeWrapper { internal static class NamespaceMarker { } }
