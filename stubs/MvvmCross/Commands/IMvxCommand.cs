// Stand-in for MvvmCross (not served): commands that views bind to.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();

        void Execute();

        bool CanExecute();
    }

    public interface IMvxCommand<in T> : IMvxCommand
    {
        void Execute(T parameter);

        bool CanExecute(T parameter);
    }
}
