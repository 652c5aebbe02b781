// Stand-in for MvvmCross (not served): awaitable form of the main-thread dispatcher.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);

        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }
}
