// Stand-in for MvvmCross (not served): asynchronous commands. While one run is going, CanExecute
// is false unless concurrent runs are allowed; Cancel cancels the token handed to the work.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly object _lock = new object();
        private readonly bool _allowConcurrentExecutions;
        private CancellationTokenSource _cancellation;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public bool IsRunning => _running > 0;

        public void Cancel()
        {
            lock (_lock)
                _cancellation?.Cancel();
        }

        protected bool CanRun => _allowConcurrentExecutions || !IsRunning;

        protected async Task Run(Func<CancellationToken, Task> work)
        {
            CancellationToken token;
            lock (_lock)
            {
                if (_running == 0 || _cancellation == null)
                    _cancellation = new CancellationTokenSource();
                token = _cancellation.Token;
                _running++;
            }
            RaiseCanExecuteChanged();
            try
            {
                await work(token).ConfigureAwait(true);
            }
            finally
            {
                lock (_lock)
                {
                    if (--_running == 0)
                        _cancellation = null;
                }
                RaiseCanExecuteChanged();
            }
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<CancellationToken, Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this(_ => execute(), canExecute, allowConcurrentExecutions)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));
        }

        public MvxAsyncCommand(Func<CancellationToken, Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute() => CanRun && (_canExecute == null || _canExecute());

        public bool CanExecute(object parameter) => CanExecute();

        public Task ExecuteAsync(object parameter = null)
        {
            return CanExecute() ? Run(_execute) : Task.CompletedTask;
        }

        public async void Execute(object parameter) => await ExecuteAsync(parameter);

        public void Execute() => Execute(null);
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => CanRun && (_canExecute == null || _canExecute(parameter));

        bool ICommand.CanExecute(object parameter) => CanExecute(MvxCommandParameter.Convert<T>(parameter));

        public bool CanExecute() => CanExecute(default(T));

        public Task ExecuteAsync(T parameter)
        {
            return CanExecute(parameter) ? Run(_ => _execute(parameter)) : Task.CompletedTask;
        }

        public async void Execute(T parameter) => await ExecuteAsync(parameter);

        void ICommand.Execute(object parameter) => Execute(MvxCommandParameter.Convert<T>(parameter));

        public void Execute() => Execute(default(T));
    }
}
