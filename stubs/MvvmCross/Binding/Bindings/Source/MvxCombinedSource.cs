// Stand-in for MvvmCross (not served): a value computed from the data context by a function,
// re-computed whenever one of the watched property paths changes (used for expression bindings
// and for values combined from several properties).
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Binding.Bindings.Source
{
    public class MvxCombinedSource : IMvxSourceValue
    {
        private readonly List<MvxPathSource> _watched;
        private readonly Func<object, object> _compute;
        private object _dataContext;

        /// <param name="watchedPaths">The property paths whose changes change the value.</param>
        /// <param name="compute">Computes the value from the data context.</param>
        public MvxCombinedSource(IEnumerable<string> watchedPaths, Func<object, object> compute, Type sourceType = null)
        {
            _watched = watchedPaths.Distinct().Select(path => new MvxPathSource(path)).ToList();
            _compute = compute;
            SourceType = sourceType;
            foreach (var source in _watched)
                source.Changed += (sender, args) => Changed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Changed;

        public Type SourceType { get; }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var source in _watched)
                    source.DataContext = value;
            }
        }

        public bool TryGetValue(out object value)
        {
            value = null;
            if (_dataContext == null)
                return false;
            try
            {
                value = _compute(_dataContext);
                return true;
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }

        /// <summary>A computed value can't be written back.</summary>
        public void SetValue(object value)
        {
        }

        public void Dispose()
        {
            foreach (var source in _watched)
                source.Dispose();
        }
    }
}
