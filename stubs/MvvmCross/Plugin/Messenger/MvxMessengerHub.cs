// Stand-in for MvvmCross (not served): the messenger. Subscriptions are kept per message type;
// a weak one ends when its token is collected.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    /// <summary>
    /// Unlike the MvvmCross hub, this one has no main-thread or thread-pool subscriptions, tags or
    /// subscription counts, and it never publishes MvxSubscriberChangeMessage.
    /// </summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak)
            where TMessage : MvxMessage
        {
            return Add(deliveryAction, reference, action => action());
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage
        {
            Remove(typeof(TMessage), subscriptionId.Id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                // Subscribers are looked up by the message's runtime type. MvvmCross looks them up
                // by TMessage unless TMessage is MvxMessage itself.
                if (!_subscriptions.TryGetValue(message.GetType(), out var byId))
                    return;
                subscriptions = byId.Values.ToList();
            }
            foreach (var subscription in subscriptions)
            {
                if (!subscription.Deliver(message))
                    Remove(message.GetType(), subscription.Id);
            }
        }

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, Action<Action> dispatch)
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var id = Guid.NewGuid();
            Action<object> untyped = message => deliveryAction((TMessage)message);
            var subscription = new Subscription(id, untyped, reference, dispatch);
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var byId))
                    _subscriptions[typeof(TMessage)] = byId = new Dictionary<Guid, Subscription>();
                byId[id] = subscription;
            }
            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), untyped);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(messageType, out var byId))
                    byId.Remove(id);
            }
        }

        private sealed class Subscription
        {
            private readonly Action<object> _strong;
            private readonly WeakReference<Action<object>> _weak;
            private readonly Action<Action> _dispatch;

            public Subscription(Guid id, Action<object> action, MvxReference reference, Action<Action> dispatch)
            {
                Id = id;
                _dispatch = dispatch;
                if (reference == MvxReference.Strong)
                    _strong = action;
                else
                    _weak = new WeakReference<Action<object>>(action);
            }

            public Guid Id { get; }

            /// <summary>Delivers the message; false once a weakly held action is gone.</summary>
            public bool Deliver(object message)
            {
                var action = _strong;
                if (action == null && !_weak.TryGetTarget(out action))
                    return false;
                _dispatch(() => action(message));
                return true;
            }
        }
    }
}
