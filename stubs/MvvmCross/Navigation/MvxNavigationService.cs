// Stand-in for MvvmCross (not served): creates view models through the container, runs their
// lifecycle (Prepare, Prepare(parameter), Start, Initialize), hands them to the IMvxViewPresenter
// and returns the results they are closed with.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// Unlike MvvmCross, whose Navigate methods also accept a presentation bundle and a
    /// cancellation token, the Navigate and Close methods here take neither.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewPresenter _presenter;

        /// <param name="presenter">The presenter; null takes the one registered in the container when needed.</param>
        public MvxNavigationService(IMvxViewPresenter presenter = null)
        {
            _presenter = presenter;
        }

        public event EventHandler<IMvxNavigateEventArgs> BeforeNavigate;

        public event EventHandler<IMvxNavigateEventArgs> AfterNavigate;

        public event EventHandler<IMvxNavigateEventArgs> BeforeClose;

        public event EventHandler<IMvxNavigateEventArgs> AfterClose;

        public event EventHandler<ChangePresentationEventArgs> BeforeChangePresentation;

        public event EventHandler<ChangePresentationEventArgs> AfterChangePresentation;

        protected IMvxViewPresenter Presenter
        {
            get
            {
                if (_presenter != null)
                    return _presenter;
                if (Mvx.IoCProvider.TryResolve(out IMvxViewPresenter presenter))
                    return presenter;
                throw new InvalidOperationException("No IMvxViewPresenter is registered to show view models");
            }
        }

        public Task<bool> Navigate(Type viewModelType)
        {
            return Show(Create(viewModelType), null);
        }

        public Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param)
        {
            var viewModel = Create(viewModelType);
            return Show(viewModel, () => PrepareWith(viewModel, param));
        }

        public Task<bool> Navigate(IMvxViewModel viewModel)
        {
            return Show(viewModel, null);
        }

        public Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            return Navigate(typeof(TViewModel));
        }

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            return Navigate(typeof(TViewModel), param);
        }

        public Task<TResult> Navigate<TViewModel, TResult>() where TViewModel : IMvxViewModelResult<TResult>
        {
            return ShowForResult((IMvxViewModelResult<TResult>)Create(typeof(TViewModel)), null);
        }

        public Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param) where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var viewModel = (IMvxViewModel<TParameter, TResult>)Create(typeof(TViewModel));
            return ShowForResult(viewModel, () => viewModel.Prepare(param));
        }

        /// <summary>The view models shown and not closed since, in the order they were shown.</summary>
        private readonly System.Collections.Generic.List<IMvxViewModel> _open = new System.Collections.Generic.List<IMvxViewModel>();

        public bool CanNavigateBack
        {
            get
            {
                lock (_open)
                    return _open.Count > 1;
            }
        }

        public async Task<bool> Close(IMvxViewModel viewModel)
        {
            var args = new MvxNavigateEventArgs(viewModel);
            BeforeClose?.Invoke(this, args);
            if (args.Cancel)
                return false;
            var closed = await Presenter.Close(viewModel);
            if (closed)
                lock (_open)
                    _open.Remove(viewModel);
            AfterClose?.Invoke(this, args);
            return closed;
        }

        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result)
        {
            // Taken off the view model while closing, so that destroying the view does not cancel it.
            var completion = viewModel.CloseCompletionSource;
            viewModel.CloseCompletionSource = null;
            if (await Close((IMvxViewModel)viewModel))
            {
                completion?.TrySetResult(result);
                return true;
            }
            viewModel.CloseCompletionSource = completion;
            return false;
        }

        public async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            var args = new ChangePresentationEventArgs(hint);
            BeforeChangePresentation?.Invoke(this, args);
            if (args.Cancel)
                return false;
            args.Result = await Presenter.ChangePresentation(hint);
            AfterChangePresentation?.Invoke(this, args);
            return args.Result.Value;
        }

        /// <summary>Interfaces and abstract types come from the container; other types are constructed with injection.</summary>
        protected virtual IMvxViewModel Create(Type viewModelType)
        {
            var viewModel = viewModelType.IsInterface || viewModelType.IsAbstract
                ? Mvx.IoCProvider.Resolve(viewModelType)
                : Mvx.IoCProvider.IoCConstruct(viewModelType);
            return viewModel as IMvxViewModel
                ?? throw new InvalidOperationException($"{viewModelType.FullName} is not a view model");
        }

        /// <summary>
        /// Hands the parameter to Prepare(parameter); a view model that takes a more derived type
        /// than the one named by the caller gets it when the parameter is of that type.
        /// </summary>
        private static void PrepareWith<TParameter>(IMvxViewModel viewModel, TParameter param)
        {
            if (viewModel is IMvxViewModel<TParameter> withParameter)
            {
                withParameter.Prepare(param);
                return;
            }
            var takes = viewModel.GetType().GetInterfaces().FirstOrDefault(i =>
                i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxViewModel<>)
                && i.GetGenericArguments()[0].IsInstanceOfType(param))
                ?? throw new InvalidOperationException($"{viewModel.GetType().FullName} takes no parameter of type {param?.GetType().FullName ?? typeof(TParameter).FullName}");
            takes.GetMethod(nameof(IMvxViewModel<TParameter>.Prepare))
                .Invoke(viewModel, BindingFlags.DoNotWrapExceptions, null, new object[] { param }, null);
        }

        private async Task<bool> Show(IMvxViewModel viewModel, Action prepareWithParameter)
        {
            var args = new MvxNavigateEventArgs(viewModel);
            BeforeNavigate?.Invoke(this, args);
            if (args.Cancel)
                return false;
            viewModel.Prepare();
            prepareWithParameter?.Invoke();
            viewModel.Start();
            // MvvmCross runs Initialize into the view model's InitializeTask without waiting for
            // it. Here the navigation does not finish until Initialize does, and an exception from
            // Initialize fails the navigation.
            var initialize = viewModel.Initialize();
            var shown = await Presenter.Show(new MvxViewModelRequest(viewModel));
            if (shown)
                lock (_open)
                    _open.Add(viewModel);
            await initialize;
            AfterNavigate?.Invoke(this, args);
            return shown;
        }

        private async Task<TResult> ShowForResult<TResult>(IMvxViewModelResult<TResult> viewModel, Action prepareWithParameter)
        {
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            viewModel.CloseCompletionSource = completion;
            if (!await Show(viewModel, prepareWithParameter))
                return default(TResult);
            try
            {
                return await completion.Task is TResult result ? result : default(TResult);
            }
            catch (OperationCanceledException)
            {
                return default(TResult);
            }
        }
    }
}
