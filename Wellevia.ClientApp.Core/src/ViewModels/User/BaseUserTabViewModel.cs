/*
 * Base for user tabs that load their data once, on demand. LoadData takes a lock on _syncRoot to
 * test and set _isDataLoaded, so only the first call starts loading. It then starts LoadDataAsync
 * without awaiting it. LoadDataAsync sets IsSkeleton around the subclass's RepopulateData, so
 * views show placeholders until loading ends or fails.
 */
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Utils;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
    public abstract class BaseUserTabViewModel<T> : MvxViewModel<T>, ISkeletonSupportable, IBaseUserTabViewModel
    {
        /// <summary>
        /// Once set to true by LoadData, later calls return at once; nothing in this class sets it
        /// back.
        /// </summary>
        protected bool _isDataLoaded;
        protected object _syncRoot;

        public bool IsSkeleton { get => _isSkeleton; set => SetProperty(ref _isSkeleton, value); }
        private bool _isSkeleton;

        public BaseUserTabViewModel()
        {
            _syncRoot = new object();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        /// <summary>
        /// Loads the tab's data the first time the tab is asked; skeletons show while it loads.
        /// </summary>
        public void LoadData()
        {
            lock (_syncRoot)
            {
                if (_isDataLoaded)
                {
                    return;
                }

                _isDataLoaded = true;
            }

            // Fire-and-forget: the caller returns immediately, and an exception from
            // RepopulateData is not seen by it.
            _ = LoadDataAsync();
        }

        private async Task LoadDataAsync()
        {
            IsSkeleton = true;
            try
            {
                await RepopulateData();
            }
            finally
            {
                // In a finally block so placeholders are cleared even when RepopulateData throws.
                IsSkeleton = false;
            }
        }

        protected abstract Task RepopulateData();
    }
}
