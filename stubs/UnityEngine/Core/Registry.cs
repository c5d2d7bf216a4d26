// Stand-in for Unity (UnityEngine): the register of living objects that Find and the scenes look through.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    // Game objects and components are held until destroyed; other objects (assets made by scripts) are held
    // weakly, so that the ones nobody references any more go away as Resources.UnloadUnusedAssets lets them in Unity.
    internal static class Registry
    {
        private static readonly List<Object> sceneObjects = new List<Object>();
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<WeakReference<Object>> others = new List<WeakReference<Object>>();
        private static int destroyedSince;
        private static int othersPruneAt = 1024;

        internal static void Add(Object o)
        {
            if (o is GameObject go) { gameObjects.Add(go); sceneObjects.Add(o); }
            else if (o is Component) sceneObjects.Add(o);
            else
            {
                others.Add(new WeakReference<Object>(o));
                if (others.Count >= othersPruneAt) PruneOthers();
            }
        }

        internal static void Destroyed()
        {
            if (++destroyedSince < 256 || destroyedSince < sceneObjects.Count / 4) return;
            sceneObjects.RemoveAll(x => x.destroyed);
            gameObjects.RemoveAll(x => x.destroyed);
            destroyedSince = 0;
        }

        internal static void PruneOthers()
        {
            others.RemoveAll(w => !w.TryGetTarget(out Object o) || o.destroyed);
            othersPruneAt = Math.Max(1024, others.Count * 2);
        }

        // Every object not destroyed, in creation order for each kind.
        internal static IEnumerable<Object> All()
        {
            foreach (Object o in sceneObjects.ToArray())
                if (!o.destroyed) yield return o;
            foreach (WeakReference<Object> w in others.ToArray())
                if (w.TryGetTarget(out Object o) && !o.destroyed) yield return o;
        }

        internal static List<GameObject> GameObjects()
        {
            var list = new List<GameObject>(gameObjects.Count);
            foreach (GameObject go in gameObjects)
                if (!go.destroyed) list.Add(go);
            return list;
        }
    }
}
