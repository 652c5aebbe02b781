// Stand-in for MvvmCross (not served): the source side of a binding, read from a data context.
using System;

namespace MvvmCross.Binding.Bindings.Source
{
    public interface IMvxSourceValue : IDisposable
    {
        /// <summary>The object the source is read from (the view model); setting it re-reads.</summary>
        object DataContext { get; set; }

        /// <summary>The type of the value, where known (the last property of a path).</summary>
        Type SourceType { get; }

        /// <summary>The current value; false when it can't be read (a null along the way).</summary>
        bool TryGetValue(out object value);

        void SetValue(object value);

        /// <summary>Raised when the value may have changed.</summary>
        event EventHandler Changed;
    }
}
