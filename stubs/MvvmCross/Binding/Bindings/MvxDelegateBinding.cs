// Stand-in for MvvmCross (not served): a binding to the command a delegate makes from the data
// context. A target property that takes a command gets it; for any other target the command is
// run instead, and it updates the target itself. The command is made again when the data context
// changes.
using System;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Logging;

namespace MvvmCross.Binding.Bindings
{
    public class MvxDelegateBinding : IMvxUpdateableBinding
    {
        private readonly Func<object, ICommand> _commandFactory;
        private IMvxTargetBinding _targetBinding;
        private object _dataContext;

        public MvxDelegateBinding(object target, string targetName, Func<object, ICommand> commandFactory)
        {
            _commandFactory = commandFactory;
            var registry = MvxSingleton<IMvxTargetBindingFactoryRegistry>.Instance ?? new MvxTargetBindingFactoryRegistry();
            if (!registry.TryCreateBinding(target, targetName, out _targetBinding))
                MvxLog.Instance.Warn("Binding: no target property '{0}' on {1}", targetName, target?.GetType().Name);
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                if (_targetBinding == null || value == null)
                    return;
                var command = _commandFactory(value);
                if (typeof(ICommand).IsAssignableFrom(_targetBinding.TargetValueType))
                    _targetBinding.SetValue(command);
                else if (command != null && command.CanExecute(null))
                    command.Execute(null);
            }
        }

        public void Dispose()
        {
            _targetBinding?.Dispose();
            _targetBinding = null;
        }
    }
}
