// Stand-in for MvvmCross (not served): a subscription's handle; disposing it unsubscribes, and it
// keeps the weakly held action alive.
using System;

namespace MvvmCross.Plugin.Messenger
{
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _disposeMe;
        private readonly object _dependent;

        public MvxSubscriptionToken(Guid id, Action disposeMe, object dependent = null)
        {
            Id = id;
            _disposeMe = disposeMe;
            _dependent = dependent;
        }

        public Guid Id { get; }

        public void Dispose()
        {
            _disposeMe();
        }
    }
}
