// Stand-in for Zenject: factory interfaces and the Factory<T> base that BindFactory fills.
using System;

namespace Zenject
{
    // A factory without parameters.
    public interface IFactory<TValue>
    {
        TValue Create();
    }

    // A factory with two parameters.
    public interface IFactory<TParam1, TParam2, TValue>
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    // How the container gives a Factory<T> its way of making objects.
    internal interface IPlaceholderFactory
    {
        void SetCreator(Func<object> creator);
    }

    // Base of the factory classes bound with Container.BindFactory<T, TFactory>(): Create makes a new T
    // through the container (a new object, or a clone of the bound prefab), injected.
    public class Factory<TValue> : IFactory<TValue>, IPlaceholderFactory
    {
        private Func<object> creator;

        void IPlaceholderFactory.SetCreator(Func<object> creator)
        {
            this.creator = creator;
        }

        public virtual TValue Create()
        {
            if (creator == null)
                throw new ZenjectException(GetType().FullName + " was not made by a BindFactory binding, so it cannot create " + typeof(TValue).FullName);
            return (TValue)creator();
        }
    }
}
