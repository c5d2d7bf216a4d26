// Stand-in for Lean Touch: the namespace, imported by a training-manager item that uses nothing from it.
namespace Lean.Touch { internal static class NamespaceMarker { } }
