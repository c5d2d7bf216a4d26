// Stand-in for Vehicle Physics Pro: sub-namespaces that callers import (VehiclePhysics.InputRouting, .Logic, .Environment).
namespace VehiclePhysics.InputRouting { internal static class NamespaceMarker { } }
namespace VehiclePhysics.Logic { internal static class NamespaceMarker { } }
namespace VehiclePhysics.Environment { internal static class NamespaceMarker { } }
