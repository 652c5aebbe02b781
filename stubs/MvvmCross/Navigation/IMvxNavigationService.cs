// Stand-in for MvvmCross (not served): navigation between view models, with parameters and results.
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        event EventHandler<IMvxNavigateEventArgs> BeforeNavigate;

        event EventHandler<IMvxNavigateEventArgs> AfterNavigate;

        event EventHandler<IMvxNavigateEventArgs> BeforeClose;

        event EventHandler<IMvxNavigateEventArgs> AfterClose;

        event EventHandler<ChangePresentationEventArgs> BeforeChangePresentation;

        event EventHandler<ChangePresentationEventArgs> AfterChangePresentation;

        Task<bool> Navigate(Type viewModelType);

        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param);

        Task<bool> Navigate(IMvxViewModel viewModel);

        Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel;

        Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;

        /// <summary>Shows the view model and completes with the result it is closed with.</summary>
        Task<TResult> Navigate<TViewModel, TResult>() where TViewModel : IMvxViewModelResult<TResult>;

        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param) where TViewModel : IMvxViewModel<TParameter, TResult>;

        /// <summary>Whether a view model shown earlier is still open to go back to.</summary>
        bool CanNavigateBack { get; }

        Task<bool> Close(IMvxViewModel viewModel);

        /// <summary>Closes the view model and hands the result to whoever navigated to it.</summary>
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result);

        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }
}
