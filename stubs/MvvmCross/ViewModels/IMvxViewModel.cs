// Stand-in for MvvmCross (not served): the view model lifecycle that the navigation service and
// the views drive.
using System.ComponentModel;
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>A view model, whose views follow its property changes.</summary>
    public interface IMvxViewModel : INotifyPropertyChanged
    {
        void ViewCreated();

        void ViewAppearing();

        void ViewAppeared();

        void ViewDisappearing();

        void ViewDisappeared();

        void ViewDestroy(bool viewFinishing = true);

        void Prepare();

        Task Initialize();

        void Start();
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        /// <summary>Completed with the result (or cancelled) when the view model is closed.</summary>
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<in TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }
}
