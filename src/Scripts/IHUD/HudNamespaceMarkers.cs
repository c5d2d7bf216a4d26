// The project's namespaces that the HUD files import (using directives) while nothing in this copy declares a type
// of them. Each holds only a marker so the using directives resolve.
namespace TellaDor.DI { internal static class NamespaceMarker { } }
