/*
 * Gives MvvmCross views a setup that runs once on request. Components come first, then
 * constraints, then bindings, then an optional callback given to the parameterless constructor.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Validation.Converters;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Core.Services.Tracking;

namespace Wellevia.ClientApp.Mac.Views
{
    public abstract class BaseView : MvvmCross.Platforms.Mac.Binding.Views.MvxView
    {
        /// <summary>
        /// Guards Initialize so setup runs at most once per instance.
        /// </summary>
        private bool _initialized;
        private readonly Action<BaseView> _onInitializationCompleted;

        /// <summary>
        /// Views made from a native handle or a coder get no completion callback.
        /// </summary>
        protected BaseView(nint handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        protected BaseView(NSCoder coder)
            : base(coder)
        {
        }
        
        protected BaseView(Action<BaseView> initializationCompletedAction = null)
            : base()
        {
            _onInitializationCompleted = initializationCompletedAction;
        }

        protected SingleValidationMessageConverter ValidationConverter { get; private set; }

        public void Initialize()
        {
            if (_initialized) return;

            // Set before the steps run, so a call made from inside one of them returns at once
            // instead of repeating setup.
            _initialized = true;

            InitializeComponents();
            InitializeConstraints();
            InitializeBindings(); 
            _onInitializationCompleted?.Invoke(this);
        }        

        protected virtual void InitializeComponents() {}
        protected virtual void InitializeConstraints() {}                                

        protected virtual void InitializeBindings() { }
    }
}
