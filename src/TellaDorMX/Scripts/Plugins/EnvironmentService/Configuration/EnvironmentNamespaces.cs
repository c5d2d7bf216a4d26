// The project's namespaces that EnvironmentInstaller imports while this copy declares no type of them; each holds
// only a marker so the using directives resolve.
namespace TellaDor.IOSystem.Service { internal static class EnvironmentNamespaceMarker { } }
namespace TellaDor.Services.Modules { internal static class EnvironmentNamespaceMarker { } }
