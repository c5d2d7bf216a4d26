using System;
using System.Collections.Generic;
using TellaDor.Services.Registry;
using UnityEngine;
using Object = UnityEngine.Object;

// The project's replay helpers: strip a replayed GameObject of its physics and behaviours, and tell whether the
// transforms a recorder follows have moved since it last looked.
namespace TellaDor.Services.Replay
{
    public static class ReplayUtils
    {
        // Destroys the components, except those a replayed object keeps (its transforms, its replay players and its
        // identity). A component that a surviving component requires ([RequireComponent]) cannot be removed: those
        // are returned.
        public static List<Component> DestroyComponents(List<Component> components)
        {
            List<Component> notDestroyed = new List<Component>();
            if (components == null)
                return notDestroyed;

            HashSet<Component> toDestroy = new HashSet<Component>();
            foreach (Component component in components)
            {
                if (component != null && !IsKept(component))
                    toDestroy.Add(component);
            }

            foreach (Component component in components)
            {
                if (!toDestroy.Contains(component))
                    continue;
                if (IsRequiredBySurvivor(component, toDestroy))
                {
                    notDestroyed.Add(component);
                    continue;
                }
                Object.Destroy(component);
            }
            return notDestroyed;
        }

        // A transform's hasChanged flag, cleared once read.
        public static bool HasMoved(Transform transform)
        {
            if (transform == null)
                return false;
            bool moved = transform.hasChanged;
            transform.hasChanged = false;
            return moved;
        }

        // Whether any of the transforms has moved; every flag is read and cleared.
        public static bool AnyHasMoved(List<Transform> transforms)
        {
            if (transforms == null)
                return false;
            bool moved = false;
            foreach (Transform transform in transforms)
                moved |= HasMoved(transform);
            return moved;
        }

        private static bool IsKept(Component component)
        {
            return component is Transform
                || component is IReplayPlayer
                || component is RegistrableIdentity
#pragma warning disable 612, 618
                || component is ReplayIdentity;
#pragma warning restore 612, 618
        }

        private static bool IsRequiredBySurvivor(Component component, HashSet<Component> toDestroy)
        {
            Type type = component.GetType();
            foreach (Component other in component.gameObject.GetComponents<Component>())
            {
                if (other == null || other == component || toDestroy.Contains(other))
                    continue;
                foreach (RequireComponent require in other.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                {
                    if (Requires(require.m_Type0, type) || Requires(require.m_Type1, type) || Requires(require.m_Type2, type))
                        return true;
                }
            }
            return false;
        }

        private static bool Requires(Type required, Type type)
        {
            return required != null && required.IsAssignableFrom(type);
        }
    }
}
