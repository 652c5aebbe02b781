// Stand-in for MvvmCross (not served): view model base with the lifecycle hooks (empty by default,
// for the view models to override).
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        /// <summary>The host's main-thread dispatcher (the last one created).</summary>
        protected IMvxMainThreadDispatcher Dispatcher => MvxSingleton<IMvxMainThreadDispatcher>.Instance;

        public virtual void ViewCreated()
        {
        }

        public virtual void ViewAppearing()
        {
        }

        public virtual void ViewAppeared()
        {
        }

        public virtual void ViewDisappearing()
        {
        }

        public virtual void ViewDisappeared()
        {
        }

        public virtual void ViewDestroy(bool viewFinishing = true)
        {
        }

        public virtual void Prepare()
        {
        }

        public virtual Task Initialize()
        {
            return Task.CompletedTask;
        }

        public virtual void Start()
        {
        }

        /// <summary>Hook to write the view model's state into a bundle.</summary>
        protected virtual void SaveStateToBundle(IMvxBundle bundle)
        {
        }

        /// <summary>Hook to restore the view model's state from a bundle.</summary>
        protected virtual void ReloadFromBundle(IMvxBundle state)
        {
        }
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public virtual void Prepare(TParameter parameter)
        {
        }
    }

    public abstract class MvxViewModelResult<TResult> : MvxViewModel, IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>A view that goes away for good before a result was set cancels the result.</summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted)
                CloseCompletionSource.TrySetCanceled();
            base.ViewDestroy(viewFinishing);
        }
    }

    public abstract class MvxViewModel<TParameter, TResult> : MvxViewModelResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        public virtual void Prepare(TParameter parameter)
        {
        }
    }
}
