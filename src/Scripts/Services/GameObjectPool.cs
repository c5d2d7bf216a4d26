// The project's GameObjectPool: the instances EntityPool keeps by entity name. Added instances are free; Get hands
// a free one out (active) and remembers it; Release takes it back (inactive) for the next Get of that name.
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    public class GameObjectPool
    {
        private readonly Dictionary<string, Stack<GameObject>> free = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> inUse = new Dictionary<GameObject, string>();

        public static GameObjectPool Create()
        {
            return new GameObjectPool();
        }

        public bool IsAnyAvaliable(string name)
        {
            Stack<GameObject> stack;
            if (!free.TryGetValue(name, out stack)) return false;
            while (stack.Count > 0 && stack.Peek() == null) stack.Pop();
            return stack.Count > 0;
        }

        public void Add(string name, GameObject instance)
        {
            if (instance == null) return;
            Stack<GameObject> stack;
            if (!free.TryGetValue(name, out stack))
            {
                stack = new Stack<GameObject>();
                free.Add(name, stack);
            }
            stack.Push(instance);
        }

        /// <summary>Hands out a free instance of that name, or null when there is none.</summary>
        public GameObject Get(string name)
        {
            if (!IsAnyAvaliable(name)) return null;
            GameObject instance = free[name].Pop();
            inUse[instance] = name;
            instance.SetActive(true);
            return instance;
        }

        public void Release(GameObject instance)
        {
            string name;
            if (instance == null || !inUse.TryGetValue(instance, out name)) return;
            inUse.Remove(instance);
            instance.SetActive(false);
            Add(name, instance);
        }

        /// <summary>Destroys every instance of the pool, free or handed out.</summary>
        public void Destroy()
        {
            foreach (Stack<GameObject> stack in free.Values)
                foreach (GameObject instance in stack)
                    if (instance != null) Object.Destroy(instance);
            foreach (GameObject instance in inUse.Keys)
                if (instance != null) Object.Destroy(instance);
            free.Clear();
            inUse.Clear();
        }
    }
}
