// The project's namespaces that src imports (using directives) while nothing in this copy declares or uses a type
// of them. Each holds only a marker so the using directives resolve; the names chosen cannot capture a simple name
// used elsewhere in src.
namespace SMK.Common { internal static class NamespaceMarker { } }
namespace SMK.SimFleet { internal static class NamespaceMarker { } }
namespace TellaDor.Services.Modes { internal static class NamespaceMarker { } }
namespace TellaDor.Constants { internal static class NamespaceMarker { } }
namespace TellaDor.IO { internal static class NamespaceMarker { } }
namespace TellaDor.Devices { internal static class NamespaceMarker { } }
namespace TellaDor.Diagnostics { internal static class NamespaceMarker { } }
namespace TellaDor.Extensions { internal static class NamespaceMarker { } }
namespace TellaDor.Common { internal static class NamespaceMarker { } }
namespace TellaDor.Exercise { internal static class NamespaceMarker { } }
namespace TellaDor.Logging { internal static class NamespaceMarker { } }
namespace TellaDor.ModuleSystem { internal static class NamespaceMarker { } }
namespace TellaDor.Metrics { internal static class NamespaceMarker { } }
namespace TellaDor.Kernel { internal static class NamespaceMarker { } }
namespace TellaDor.Facade { internal static class NamespaceMarker { } }
namespace TellaDor.Prompts { internal static class NamespaceMarker { } }
namespace TellaDor.SaveDataObjetcs { internal static class NamespaceMarker { } }
namespace TellaDor.TerrainLoader { internal static class NamespaceMarker { } }
namespace TellaDor.TextReferences { internal static class NamespaceMarker { } }
namespace TellaDor.Threading { internal static class NamespaceMarker { } }
namespace TellaDor.WeatherSystem { internal static class NamespaceMarker { } }
namespace TellaDor.ViewModels { internal static class NamespaceMarker { } }
namespace TellaDor.Services.LangManager { internal static class NamespaceMarker { } }
namespace TellaDor.Services.OdinIntegration { internal static class NamespaceMarker { } }
namespace TellaDor.Services.PackageManager { internal static class NamespaceMarker { } }
namespace TellaDor.Services.PlayerInputService { internal static class NamespaceMarker { } }
namespace TellaDor.Services.TimerManagers { internal static class NamespaceMarker { } }
namespace TellaDor.Services.BalloonsManager { internal static class NamespaceMarker { } }
namespace TellaDor.Services.Dispatcher { internal static class NamespaceMarker { } }
namespace TellaDor.Services.Networking { internal static class NamespaceMarker { } }
namespace TellaDor.Services.OutpostScenery { internal static class NamespaceMarker { } }
namespace TellaDor.Services.GraphicsProvider { internal static class NamespaceMarker { } }
namespace TellaDor.Services.SceneController { internal static class NamespaceMarker { } }
