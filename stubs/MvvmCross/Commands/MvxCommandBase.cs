// Stand-in for MvvmCross (not served): the CanExecuteChanged plumbing of the commands.
using System;

namespace MvvmCross.Commands
{
    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
