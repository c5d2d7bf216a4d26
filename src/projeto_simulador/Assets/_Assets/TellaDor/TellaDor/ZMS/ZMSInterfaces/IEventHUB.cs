using System;

// The project's message hub contracts: publish a message to the subscribers of its type, subscribe and unsubscribe.
namespace TellaDor.ZMS
{
    public interface IEventHUB
    {
        void Publish<TMessageType>(TMessageType message);
        Subscription<TMessageType> Subscribe<TMessageType>(Action<TMessageType> action);
        void UnSubscribe<TMessageType>(Subscription<TMessageType> subscription);
    }

    public interface ISubscription<TMessageType>
    {
        Action<TMessageType> CreateAction();
    }

    public interface IMessageFilter<TMessageType>
    {
        void ApplyFilter(ref TMessageType message);
    }
}
