/*
 * Base class for view models that are opened with a NavLink and return a NavigationReturnResult.
 * The constructor pulls its collaborators from the MvvmCross IoC container. The logger comes from
 * Resolve, while the other services come from TryResolve and stay null when they are not
 * registered. Prepare takes the screen title from the incoming link. Subclasses get a keyed value
 * store, a property setter that reruns validation, and lifecycle hooks. OnStop and OnPause forward
 * to the overridable AfterStop and AfterPaused. Logging helpers put the calling member's name in
 * front of each format string.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Localization;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Validation.Messages;
using Wellevia.ClientApp.Core.Validation.Provider;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using FFImageLoading.Work;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Validation;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public abstract class BaseViewModel : MvxViewModel<NavLink, NavigationReturnResult>
    {
        /// <summary>
        /// This field and the services below are filled by TryResolve, so each may be null, which
        /// is why IHaveInternet and SetValidatedProperty reach them through ?. .
        /// </summary>
        protected readonly IConnectivitySettings _connectivity;
        protected readonly IMvxLog _log;
        protected readonly IDialogService _dialogService;
        protected readonly IUserProfileManager _userProfileManager;
        protected readonly IDefaultImagesProvider DefaultImagesProvider;
        protected readonly IValidationProvider ValidationProvider;

        private string _title;

        /// <summary>
        /// Starts null, and only the ValidationMessages setter assigns it.
        /// </summary>
        private Dictionary<string, ObservableCollection<Message>> _validationMessages;

        /// <summary>
        /// Backing store for Set&lt;T&gt;(key, value), keyed by the same name that is raised in
        /// PropertyChanged.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        protected BaseViewModel()
        {
            // Unlike the TryResolve calls below, this Resolve needs a registered log provider, and
            // the logger is created for the runtime type, so entries name the derived view model.
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor(GetType());
            Mvx.IoCProvider.TryResolve(out _connectivity);
            Mvx.IoCProvider.TryResolve(out _dialogService);
            Mvx.IoCProvider.TryResolve(out _userProfileManager);
            Mvx.IoCProvider.TryResolve(out DefaultImagesProvider);
            Mvx.IoCProvider.TryResolve(out ValidationProvider);
            // The three image transformation lists come from Utils.Constants rather than being
            // built here.
            CircleTransformation = Utils.Constants.Image.Transformation.CircleTransformation;
            BlurredTransformation = Utils.Constants.Image.Transformation.BlurredTransformation;
            RoundedTransformation = Utils.Constants.Image.Transformation.RoundedTransformation;
        }

        public string Title
        {
            get => _title;
            // Assigns without raising PropertyChanged, so a bound view only sees the title it read
            // first.
            set
            {
                _title = value;

            }
        }

        public IMvxLanguageBinder TextSource => Utils.Localization.Default;

        public Dictionary<string, ObservableCollection<Message>> ValidationMessages
        {
            get => _validationMessages;
            set
            {
                _validationMessages = value;

            }
        }

        public List<ITransformation> CircleTransformation { get; }
        public List<ITransformation> BlurredTransformation { get; }
        public List<ITransformation> RoundedTransformation { get; }

        /// <summary>
        /// Reports false both when the device is offline and when no connectivity settings were
        /// resolved.
        /// </summary>
        public bool IHaveInternet => _connectivity?.IsConnected ?? false;

        public override void Prepare(NavLink parameter)
        { 
            // A null link gives a null title, and the field is written directly with no change
            // notification.
            _title = parameter?.Title;
        }

        public override void Start()
        {    
        }

        public virtual void Dispose()
        {
        }

        public void OnStop()
        {
            // Public entry point that only runs the overridable hook; the base hook does nothing.
            AfterStop();
        }

        public void OnPause()
        {
            // Forwards to AfterPaused; AfterResume has no caller in this class.
            AfterPaused();
        }

        public virtual void AfterStop()
        {
        }

        public virtual void AfterResume()
        {
        }

        /// <summary>
        /// Subclass hook for adding errors to a message list; the base adds none.
        /// </summary>
        protected virtual void AddAdditionalErrors(Dictionary<string, MessageList> validationMessages)
        {
        }

        /// <summary>
        /// Starts a fluent set of the calling property (see PropertySetter).
        /// </summary>
        protected PropertySetter Set([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills propertyName with the calling property's name when the
            // argument is left out.
            return new PropertySetter(this, propertyName);
        }

        /// <summary>
        /// Stores a value under a key; raises PropertyChanged for the key when raisePropertyChanged
        /// is set.
        /// </summary>
        protected void Set<T>(string key, T value, bool raisePropertyChanged = true)
        {
            // An existing key is overwritten, and the key doubles as the property name, so
            // bindings update only when it matches a real property.
            _values[key] = value;
            if (raisePropertyChanged)
            {
                RaisePropertyChanged(key);
            }
        }

        /// <summary>
        /// Stores a validated property's value, raises PropertyChanged when it changed, and runs the
        /// validation of the model again when a validation provider is set.
        /// </summary>
        protected bool SetValidatedProperty<T>(ref T field, T value, string propertyName)
        {
            // Validation runs even when SetProperty reports no change, so every set through here
            // triggers PerformValidation.
            var changed = SetProperty(ref field, value, propertyName);
            ValidationProvider?.PerformValidation();
            return changed;
        }

        protected void ClearValidationMessages()
        {
            _validationMessages.Clear();
        }

        protected virtual void AfterPaused()
        {
        }

        [DebuggerStepperBoundary]
        protected void LogInfo(string memberName, string messageFormat, params object[] args)
        {
            // The member name is joined with a space, e.g. LogInfo("Load", "count {0}", 3) logs
            // "Load count {0}" formatted with 3.
            var message = $"{memberName} {messageFormat}";
            _log.InfoFormat(message, args);
        }

        [DebuggerStepperBoundary]
        protected void LogDebug(string memberName, string messageFormat, params object[] args)
        {
            var message = $"{memberName} {messageFormat}";
            _log.DebugFormat(message, args);
        }

        [DebuggerStepperBoundary]
        protected void LogError(string memberName, string logMessage, Exception exception = null)
        {
            _log.Error(logMessage, exception);
        }

        /// <summary>
        /// A call whose third argument is one Exception binds to the Exception overload above,
        /// because C# prefers a normal-form match over a params expansion.
        /// </summary>
        [DebuggerStepperBoundary]
        protected void LogError(string memberName, string messageFormat, params object[] args)
        {
            var message = $"{memberName} {messageFormat}";
            _log.ErrorFormat(message, args);
        }

        [DebuggerStepperBoundary]
        protected void LogFatal(string logMessage, Exception exception = null)
        {
            // Unlike the other helpers, this one takes no member name and logs the message as
            // given.
            _log.Fatal(logMessage, exception);
        }

        [DebuggerStepperBoundary]
        protected void LogWarn(string memberName, string messageFormat, params object[] args)
        {
            var message = $"{memberName} {messageFormat}";
            _log.WarnFormat(message, args);
        }
    }
}
