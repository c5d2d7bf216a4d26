// Stand-in for Zenject: the old-style signal classes (bound with Container.BindSignal<T>(), injected, then Listen/Fire).
using System;
using System.Collections.Generic;

namespace Zenject
{
    // Listeners are called in the order they were added; a listener added or removed while firing takes effect next time.
    public abstract class Signal<TDerived> where TDerived : Signal<TDerived>
    {
        private readonly List<Action> listeners = new List<Action>();

        public void Listen(Action listener)
        {
            if (listener == null) throw new ZenjectException("Null listener given to " + typeof(TDerived).Name);
            if (listeners.Contains(listener))
                throw new ZenjectException("The same listener was added twice to " + typeof(TDerived).Name);
            listeners.Add(listener);
        }

        public void Unlisten(Action listener)
        {
            if (!listeners.Remove(listener))
                throw new ZenjectException("Unlisten of a listener that " + typeof(TDerived).Name + " does not have");
        }

        public void Fire()
        {
            foreach (Action listener in listeners.ToArray()) listener();
        }
    }

    public abstract class Signal<TDerived, TParam1> where TDerived : Signal<TDerived, TParam1>
    {
        private readonly List<Action<TParam1>> listeners = new List<Action<TParam1>>();

        public void Listen(Action<TParam1> listener)
        {
            if (listener == null) throw new ZenjectException("Null listener given to " + typeof(TDerived).Name);
            if (listeners.Contains(listener))
                throw new ZenjectException("The same listener was added twice to " + typeof(TDerived).Name);
            listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            if (!listeners.Remove(listener))
                throw new ZenjectException("Unlisten of a listener that " + typeof(TDerived).Name + " does not have");
        }

        public void Fire(TParam1 param1)
        {
            foreach (Action<TParam1> listener in listeners.ToArray()) listener(param1);
        }
    }

    // Two parameters: SpawnRequestedSignalByVectorQuaternion (position, rotation) is listened to with such a handler.
    public abstract class Signal<TDerived, TParam1, TParam2> where TDerived : Signal<TDerived, TParam1, TParam2>
    {
        private readonly List<Action<TParam1, TParam2>> listeners = new List<Action<TParam1, TParam2>>();

        public void Listen(Action<TParam1, TParam2> listener)
        {
            if (listener == null) throw new ZenjectException("Null listener given to " + typeof(TDerived).Name);
            if (listeners.Contains(listener))
                throw new ZenjectException("The same listener was added twice to " + typeof(TDerived).Name);
            listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1, TParam2> listener)
        {
            if (!listeners.Remove(listener))
                throw new ZenjectException("Unlisten of a listener that " + typeof(TDerived).Name + " does not have");
        }

        public void Fire(TParam1 param1, TParam2 param2)
        {
            foreach (Action<TParam1, TParam2> listener in listeners.ToArray()) listener(param1, param2);
        }
    }
}
