// Stand-in for UniRx: the namespace, imported by two list views that use nothing from it.
namespace UniRx { internal static class NamespaceMarker { } }
