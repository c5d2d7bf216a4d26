// The project's namespaces that input and traffic files import while this copy declares no type of them; each holds
// only a marker so the using directives resolve.
namespace TellaDor.Attributes { internal static class G8NamespaceMarker { } }
namespace VehicleDynamics.Inputs { internal static class G8NamespaceMarker { } }
