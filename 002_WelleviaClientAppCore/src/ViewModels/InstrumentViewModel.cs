using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.Services.Subscriptions;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Core.ViewModels.Subscription;
using Wellevia.Platform.Contracts.Music;
using Wellevia.IoC;
using System.Diagnostics;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.Services.Resources;
using Wellevia.Contracts.Analytics;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Each entry is one part of an edition; movements, print availability and the linked page all
    /// come from the edition model.
    /// </summary>
    [DebuggerDisplay("{Title,nq}, {BriefInfo,nq}")]
    public class InstrumentViewModel : PartViewModel, IListEntry
    {
        private readonly Func<NavLink, Task> _navigateHandler;
        private readonly PrintTimeUpdater _printTimeUpdater;
        private readonly EditionModel _editionModel;
        private bool _isExpanded;    
        private bool _isRestricted;

        public IMvxAsyncCommand<int> SelectMovementCommand { private get; set; }

        public bool IsPrintAvailable => _editionModel.IsPrintAvailable;

        public IList<MovementViewModel> Movements { get; private set; }

        /// <summary>
        /// False for a single movement and for none, so an empty edition reads as not
        /// multi-movement.
        /// </summary>
        public bool IsMultiMovement => Movements.Count > 1;

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public bool IsRestricted
        {
            set => SetProperty(ref _isRestricted, value);
        }

        public bool IsPaid => IsPrintAvailable;

        /// <summary>
        /// Reads the updater's current text on each access; binding only sees a new value if
        /// something raises a change for this property.
        /// </summary>
        public string RemainedPrintTime => _printTimeUpdater.PrintTime;

        public IMvxCommand PrintCommand { get; private set; }

        public IMvxCommand ExpandCommand { get; private set; }

        /// <summary>
        /// The countdown starts from the given remaining time; pair every start with StopPrintTimer
        /// when the entry leaves view.
        /// </summary>
        public void StartPrintTimer(TimeSpan remainedPrintTime)
        {
            _printTimeUpdater.Start(remainedPrintTime);
        }

        public void StopPrintTimer()
        {
            _printTimeUpdater.Stop();
        }

        private void HandleExpandCommand()
        {
            IsExpanded = !IsExpanded;
        }

        private void PopulateMovements()
        {
            // Replaces the list rather than clearing it, so callers holding the old list keep
            // stale thumbnails.
            Movements = new List<MovementViewModel>();
            foreach(var movement in _editionModel.Movements)
            {
                var thumb = new MovementViewModel(movement);
                // SelectMovementCommand is read at click time, so it may be assigned after
                // population; while unset, a tap completes without doing anything.
                thumb.ActionCommand = new MvxAsyncCommand(async () => await (SelectMovementCommand?.ExecuteAsync(thumb.MovementNumber) ?? Task.CompletedTask));
                Movements.Add(thumb);
            }
        }

        private async Task OnClick()
        {
            try
            {
                // A malformed link throws here and is logged as a warning, so a bad link never
                // crashes the tap.
                var link = new BackLinkWithPath(NavigationPath.FromUri(_editionModel.LinkToGo));
                await _navigateHandler(link);
            }
            catch (Exception ex)
            {
                this.LogWarning(ex);
            }
        }        
    }
}
