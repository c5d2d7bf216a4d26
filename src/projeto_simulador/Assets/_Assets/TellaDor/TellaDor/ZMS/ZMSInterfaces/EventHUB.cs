/*
 * A publish/subscribe hub that keys its subscriptions by message type and keeps them in per-type
 * lists in subscription order. Subscribe and UnSubscribe change those lists under a single lock.
 * Publish copies a type's list under that lock, then calls each subscription's action outside it
 * on the publishing thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TellaDor.ZMS
{
    public class EventHUB : IEventHUB
    {
        private Dictionary<Type, IList> subscriber;
        private readonly object lockObj = new object();

        public EventHUB()
        {
            subscriber = new Dictionary<Type, IList>();
        }

        public void Publish<TMessageType>(TMessageType message)
        {
            // Lookup uses the generic argument, not message.GetType(). A message published as a
            // base type reaches only subscribers of exactly that type.
            Type messageType = typeof(TMessageType);
            if (subscriber.ContainsKey(messageType))
            {
                IList currentSubscribersSnapshot;
                lock (lockObj)
                {
                    // Handlers run on a copy taken under the lock. A handler that subscribes or
                    // unsubscribes during dispatch does not change this loop.
                    currentSubscribersSnapshot = new List<Subscription<TMessageType>>(subscriber[messageType].Cast<Subscription<TMessageType>>());
                }
                foreach (Subscription<TMessageType> s in currentSubscribersSnapshot)
                {
                    // Subscriptions whose CreateAction returns null are skipped.
                    var action = s.CreateAction();
                    if (action != null)
                        action(message);
                }
            }
        }

        /// <summary>
        /// Each call adds a new Subscription, even for an action already registered, so subscribing
        /// twice delivers each message twice. The returned object is the handle UnSubscribe needs.
        /// </summary>
        public Subscription<TMessageType> Subscribe<TMessageType>(Action<TMessageType> action)
        {
            Type messageType = typeof(TMessageType);
            IList actions;
            Subscription<TMessageType> subscription = new Subscription<TMessageType>(action, this);
            lock (lockObj)
            {
                if (!subscriber.TryGetValue(messageType, out actions))
                {
                    actions = new List<Subscription<TMessageType>>();
                    actions.Add(subscription);
                    subscriber.Add(messageType, actions);
                }
                else
                {
                    actions.Add(subscription);
                }
            }
            return subscription;
        }

        public void UnSubscribe<TMessageType>(Subscription<TMessageType> subscription)
        {
            Type messageType = typeof(TMessageType);

            if (subscriber.ContainsKey(messageType))
            {
                lock (lockObj)
                {
                    // Removing a handle that is not in the list does nothing. The type's entry
                    // stays in the dictionary even when its list becomes empty.
                    subscriber[messageType].Remove(subscription);
                }
                subscription = null;
            }
        }
    }
}
