// Stand-in for MvvmCross (not served): synchronous commands over delegates.
using System;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute() => _canExecute == null || _canExecute();

        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute())
                _execute();
        }

        public void Execute(object parameter) => Execute();
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(MvxCommandParameter.Convert<T>(parameter));

        public bool CanExecute() => CanExecute(default(T));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                _execute(parameter);
        }

        void ICommand.Execute(object parameter) => Execute(MvxCommandParameter.Convert<T>(parameter));

        public void Execute() => Execute(default(T));
    }
}
