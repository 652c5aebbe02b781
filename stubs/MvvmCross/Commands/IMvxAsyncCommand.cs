// Stand-in for MvvmCross (not served): commands whose work is awaitable.
using System.Threading.Tasks;

namespace MvvmCross.Commands
{
    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<in T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }
}
