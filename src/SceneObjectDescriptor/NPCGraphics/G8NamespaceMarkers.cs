// The project's namespaces that input, traffic and perception files import while this copy declares no type of them; each holds
// only a marker so the using directives resolve.
namespace TellaDor.Attributes { internal static class G8NamespaceMarker { } }
namespace VehicleDynamics.Inputs { internal static class G8NamespaceMarker { } }
namespace Tutorial.Steps { internal static class G8NamespaceMarker { } }
