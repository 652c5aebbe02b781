// Stand-in for MvvmCross (not served): binds a command to an event of the target; each time the
// event is raised the command runs, if it can execute.
using System;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxEventCommandTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _event;
        private readonly Delegate _handler;
        private ICommand _command;

        public MvxEventCommandTargetBinding(object target, EventInfo targetEvent)
            : base(target)
        {
            _event = targetEvent;
            _handler = MvxPropertyInfoTargetBinding.MakeHandler(targetEvent.EventHandlerType, this, nameof(OnEvent));
            _event.AddEventHandler(target, _handler);
        }

        public override Type TargetValueType => typeof(ICommand);

        public override void SetValue(object value)
        {
            _command = value as ICommand;
        }

        private void OnEvent()
        {
            var command = _command;
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && Target != null)
                _event.RemoveEventHandler(Target, _handler);
            base.Dispose(isDisposing);
        }
    }
}
