/*
 * Message filters and subscriptions for the EventHUB observer system. A Subscription keeps the
 * handler's MethodInfo and only a weak reference to its target, so subscribing does not keep the
 * subscriber alive. CreateAction rebuilds a callable delegate on each call and yields null once
 * the target has been collected. Disposing, explicitly or from the finalizer, asks the EventHUB to
 * remove the subscription. RawFilter passes messages through unchanged.
 */
using System.Reflection;
using UnityEngine;

namespace TellaDor.ZMS
{
    /// <summary>
    /// Represents a generic filter in the Observer Pattern.
    /// </summary>
    /// <typeparam name="TMessageType"> The type of message being subscribed to/published. </typeparam>
    public abstract class AbstractFilter<TMessageType> : IMessageFilter<TMessageType>
    {
        /// <summary>
        /// Wrapped filter that derived filters can chain to; AbstractFilter itself never calls it.
        /// </summary>
        protected IMessageFilter<TMessageType> decorator;

        public AbstractFilter(IMessageFilter<TMessageType> decorator)
        {
            this.decorator = decorator;
        }

        /// <summary>
        /// Defines the body of the method.
        /// </summary>
        /// <param name="message"></param>
        public abstract void ApplyFilter(ref TMessageType message);
    }

    public class RawFilter<TMessageType> : AbstractFilter<TMessageType>
    {
        public RawFilter(IMessageFilter<TMessageType> decorator) : base(decorator)
        {
        }

        /// <summary>
        /// Does not change data. Useful for messages that do not require any filter.
        /// </summary>
        /// <param name="message"></param>
        public override void ApplyFilter(ref TMessageType message)
        {
        }
    }
    public class Subscription<TMessageType> : ISubscription<TMessageType>, IMessageFilter<TMessageType>, System.IDisposable
    {
        public readonly MethodInfo MethodInfo;
        private readonly EventHUB EventAggregator;
        public readonly System.WeakReference TargetObjet;
        public readonly bool IsStatic = false;
        public readonly IMessageFilter<TMessageType> messageFilter;
        private bool isDisposed = false;
        /// <summary>
        /// Strong reference kept only when the target is a compiler-generated closure object. Such
        /// an object is usually referenced by nothing but the delegate, so with only the weak
        /// reference it could be collected and a lambda subscription would stop firing.
        /// </summary>
        private readonly object closureTarget;

        public Subscription(System.Action<TMessageType> action, EventHUB eventAggregator)
        {
            MethodInfo = action.Method;
            // A delegate to a static method has a null Target.
            if (action.Target == null)
                IsStatic = true;
            TargetObjet = new System.WeakReference(action.Target);
            if (action.Target != null && action.Target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
                closureTarget = action.Target;
            EventAggregator = eventAggregator;
        }

        public Subscription(System.Action<TMessageType> action, EventHUB eventAggregator, IMessageFilter<TMessageType> filter)
        :this(action, eventAggregator)
        {
            messageFilter = filter;
        }

        ~Subscription()
        {
            // Skips the unsubscribe when Dispose has already run.
            if(!isDisposed)
                Dispose();
        }
        public void Dispose()
        {
            EventAggregator.UnSubscribe<TMessageType>(this);
            isDisposed = true;
        }

        /// <summary>
        /// Creates an action that represents it's subscription
        /// </summary>
        /// <returns></returns>
        public System.Action<TMessageType> CreateAction()
        {
            // Rebinds the method to the live target; a static handler is bound with no target, and
            // a dead instance target yields null, which callers must handle.
            if (TargetObjet.Target != null && TargetObjet.IsAlive)
                return (System.Action<TMessageType>)System.Delegate.CreateDelegate(typeof(System.Action<TMessageType>), TargetObjet.Target, MethodInfo);
            else if (IsStatic)
                return (System.Action<TMessageType>)System.Delegate.CreateDelegate(typeof(System.Action<TMessageType>), MethodInfo);
            else
                return null;
        }

        public void ApplyFilter(ref TMessageType message)
        {
        }
    }
}
