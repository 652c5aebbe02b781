// Stand-in for MvvmCross (not served): event subscriptions that hold the subscriber weakly, so an
// observed collection or object doesn't keep its listener alive; disposing the returned object
// unsubscribes.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;

namespace MvvmCross.WeakSubscription
{
    public static class MvxWeakSubscriptionExtensions
    {
        public static IDisposable WeakSubscribe(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
        {
            var weak = new WeakHandler<NotifyCollectionChangedEventArgs>(eventHandler);
            NotifyCollectionChangedEventHandler handler = null;
            handler = (sender, args) =>
            {
                if (!weak.TryInvoke(sender, args))
                    source.CollectionChanged -= handler;
            };
            source.CollectionChanged += handler;
            // Until it is disposed, the returned object holds source strongly. In MvvmCross, the
            // subscription keeps only a weak reference to its source.
            return new Unsubscriber(() => source.CollectionChanged -= handler);
        }

        public static IDisposable WeakSubscribe(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> eventHandler)
        {
            var weak = new WeakHandler<PropertyChangedEventArgs>(eventHandler);
            PropertyChangedEventHandler handler = null;
            handler = (sender, args) =>
            {
                if (!weak.TryInvoke(sender, args))
                    source.PropertyChanged -= handler;
            };
            source.PropertyChanged += handler;
            // As in the overload above, the returned object keeps source alive until it is
            // disposed.
            return new Unsubscriber(() => source.PropertyChanged -= handler);
        }

        /// <summary>Calls the method on its target while the target lives (static methods always).</summary>
        private class WeakHandler<TArgs>
        {
            private readonly WeakReference _target;
            private readonly MethodInfo _method;
            private readonly EventHandler<TArgs> _static;

            public WeakHandler(EventHandler<TArgs> handler)
            {
                if (handler.Target == null)
                    _static = handler;
                else
                    _target = new WeakReference(handler.Target);
                _method = handler.Method;
            }

            public bool TryInvoke(object sender, TArgs args)
            {
                if (_static != null)
                {
                    _static(sender, args);
                    return true;
                }
                var target = _target.Target;
                if (target == null)
                    return false;
                _method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new object[] { sender, args }, null);
                return true;
            }
        }

        private class Unsubscriber : IDisposable
        {
            private Action _unsubscribe;

            public Unsubscriber(Action unsubscribe)
            {
                _unsubscribe = unsubscribe;
            }

            public void Dispose()
            {
                _unsubscribe?.Invoke();
                _unsubscribe = null;
            }
        }
    }
}
