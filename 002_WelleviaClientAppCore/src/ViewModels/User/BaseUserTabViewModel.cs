using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Utils;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
    /// <summary>
    /// Base class for user tabs that show skeleton placeholders while their data loads.
    /// </summary>
    public abstract class BaseUserTabViewModel<T> : MvxViewModel<T>, ISkeletonSupportable, IBaseUserTabViewModel
    {
        protected bool _isDataLoaded;
        protected object _syncRoot;

        /// <summary>
        /// Bindings are notified only when the value changes.
        /// </summary>
        public bool IsSkeleton { set => SetProperty(ref _isSkeleton, value); }
        private bool _isSkeleton;

        public BaseUserTabViewModel()
        {
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        public void LoadData() { }

        /// <summary>
        /// Each subclass supplies its own way of refreshing the tab's data.
        /// </summary>
        protected abstract Task RepopulateData();
    }
}
