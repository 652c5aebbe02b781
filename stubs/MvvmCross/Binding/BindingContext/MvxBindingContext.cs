// Stand-in for MvvmCross (not served): holds the data context and the bindings registered on it;
// a new data context is handed to every binding.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<(object Target, IMvxUpdateableBinding Binding)> _bindings =
            new List<(object, IMvxUpdateableBinding)>();
        private readonly List<Action> _delayedActions = new List<Action>();
        private object _dataContext;

        public MvxBindingContext()
        {
        }

        public MvxBindingContext(object dataContext)
        {
            _dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                if (ReferenceEquals(_dataContext, value))
                    return;
                _dataContext = value;
                foreach (var (_, binding) in _bindings.ToList())
                    binding.DataContext = value;
                if (value != null)
                    RunDelayedActions();
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void DelayBind(Action action)
        {
            if (_dataContext != null)
            {
                action();
                return;
            }
            _delayedActions.Add(action);
        }

        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            _bindings.Add((target, binding));
            binding.DataContext = _dataContext;
        }

        public void ClearAllBindings()
        {
            var bindings = _bindings.ToList();
            _bindings.Clear();
            foreach (var (_, binding) in bindings)
                binding.Dispose();
            foreach (var target in bindings.Select(b => b.Target).Where(t => t != null).Distinct())
            {
                foreach (var property in target.GetType().GetProperties()
                    .Where(p => p.CanWrite && !p.PropertyType.IsValueType && p.IsDefined(typeof(MvxSetToNullAfterBindingAttribute), true)))
                    property.SetValue(target, null);
            }
        }

        private void RunDelayedActions()
        {
            var actions = _delayedActions.ToList();
            _delayedActions.Clear();
            foreach (var action in actions)
                action();
        }
    }
}
