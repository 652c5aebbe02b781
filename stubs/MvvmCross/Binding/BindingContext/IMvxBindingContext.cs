// Stand-in for MvvmCross (not served): the data context of a view and the bindings that read it.
using System;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        /// <summary>The object the bindings read (the view model); setting it updates every binding.</summary>
        object DataContext { get; set; }

        event EventHandler DataContextChanged;

        /// <summary>Runs the action once a data context is set (at once if one is set already).</summary>
        void DelayBind(Action action);

        void RegisterBinding(object target, IMvxUpdateableBinding binding);

        void ClearAllBindings();
    }
}
