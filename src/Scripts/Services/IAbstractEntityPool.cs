// The project's IAbstractEntityPool: a pool of entities by name, loaded through the entity factory, handed out and
// taken back (the public surface of EntityPool, which implements it for GameObjects).
using System;

namespace TellaDor.Services
{
    public interface IAbstractEntityPool<T>
    {
        bool HasObject(string entityName);
        void LoadEntity(string entityName, Action<T> onLoad);
        T GetObject(string name);
        T GetObject(T prefab);
        void GetObject(string name, Action<T> onLoad);
        void GetObject(T prefab, Action<T> onLoad);
        void GetPrefab(string name, Action<T> onLoad);
        void ReleaseObject(T obj);
        void Destroy();
    }
}
