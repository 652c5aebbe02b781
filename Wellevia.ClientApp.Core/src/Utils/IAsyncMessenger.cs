/*
 * Publish-subscribe keyed by message type: Publish returns a Task, handlers return Tasks, and
 * Subscribe hands an Action back to the caller.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Utils
{
    public interface IAsyncMessenger
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task Publish<T>(T message);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Action Subscribe<T>(Func<T, Task> handler);
    }
}
