// Stand-in for MvvmCross (not served): publish/subscribe of messages between view models and services.
using System;

namespace MvvmCross.Plugin.Messenger
{
    public interface IMvxMessenger
    {
        /// <summary>Delivers on the publishing thread.</summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }
}
