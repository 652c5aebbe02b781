// Stand-in for MvvmCross (not served): reads a property path ("A.B.C", "" for the data context
// itself) and listens for PropertyChanged on every object along it, so a change of any step
// re-reads the value.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace MvvmCross.Binding.Bindings.Source
{
    public class MvxPathSource : IMvxSourceValue
    {
        private readonly string[] _steps;
        private readonly List<(INotifyPropertyChanged Owner, PropertyChangedEventHandler Handler)> _listeners =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private object _dataContext;

        public MvxPathSource(string path)
        {
            Path = path ?? string.Empty;
            // MvvmCross source paths can hold indexer steps such as Items[0].Name. Here a path is
            // only split on dots, and FindProperty skips indexed properties. A step like
            // "Items[0]" therefore never matches a property: TryGetValue returns false and
            // SetValue writes nothing.
            _steps = Path.Length == 0 ? new string[0] : Path.Split('.');
        }

        public string Path { get; }

        public event EventHandler Changed;

        public Type SourceType { get; private set; }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                Listen();
            }
        }

        public bool TryGetValue(out object value)
        {
            return TryWalk(_steps.Length, out value);
        }

        public void SetValue(object value)
        {
            if (_steps.Length == 0 || !TryWalk(_steps.Length - 1, out var owner) || owner == null)
                return;
            var property = FindProperty(owner.GetType(), _steps[_steps.Length - 1]);
            if (property == null || !property.CanWrite)
                return;
            property.SetValue(owner, Target.MvxTargetBinding.ConvertTo(value, property.PropertyType));
        }

        private bool TryWalk(int count, out object value)
        {
            value = _dataContext;
            for (var i = 0; i < count; i++)
            {
                if (value == null)
                    return false;
                var property = FindProperty(value.GetType(), _steps[i]);
                if (property == null || !property.CanRead)
                    return false;
                value = property.GetValue(value);
            }
            return true;
        }

        /// <summary>Subscribes to each object of the path; a change of step i re-subscribes the steps after it.</summary>
        private void Listen()
        {
            Unlisten();
            object current = _dataContext;
            SourceType = _dataContext?.GetType();
            for (var i = 0; i < _steps.Length && current != null; i++)
            {
                var step = _steps[i];
                if (current is INotifyPropertyChanged notifying)
                {
                    PropertyChangedEventHandler handler = (sender, args) =>
                    {
                        if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == step)
                            OnStepChanged();
                    };
                    notifying.PropertyChanged += handler;
                    _listeners.Add((notifying, handler));
                }
                var property = FindProperty(current.GetType(), step);
                SourceType = property?.PropertyType;
                current = property != null && property.CanRead ? property.GetValue(current) : null;
            }
        }

        private void OnStepChanged()
        {
            Listen();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void Unlisten()
        {
            foreach (var (owner, handler) in _listeners)
                owner.PropertyChanged -= handler;
            _listeners.Clear();
        }

        /// <summary>The most derived public property of that name (a "new" property hides the base one).</summary>
        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return null;
        }

        public void Dispose()
        {
            Unlisten();
            _dataContext = null;
        }
    }
}
