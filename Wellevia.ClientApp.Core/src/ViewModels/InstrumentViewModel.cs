using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Printing;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.Platform.Contracts.Music;
using System.Diagnostics;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.Shared;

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
        private readonly Platform.Contracts.Music.InstrumentModel _part;
        private bool _isExpanded;    
        private bool _isRestricted;

        /// <summary>
        /// The part's edition comes along for the print screens; movements and print
        /// availability are read from the part itself.
        /// </summary>
        public InstrumentViewModel(Platform.Contracts.Music.InstrumentModel part, EditionModel editionModel, Func<NavLink, Task> navigateHandler)
            : base(part)
        {
            _part = part;
            _editionModel = editionModel;
            _navigateHandler = navigateHandler;
            _printTimeUpdater = new PrintTimeUpdater();
            PrintCommand = new MvxAsyncCommand(OnClick);
            ExpandCommand = new MvxCommand(HandleExpandCommand);
            PopulateMovements();
            // The part's menu runs its entries for the part.
            Link = new InstrumentLinkModel(part, editionModel, Cover) { LinkType = LinkType.Instrument, ResourceRef = Version };
            ShowContextMenuCommand = new MvxAsyncCommand<object>(sender => dialogService.ShowContextMenu(ContextMenu = new ContextMenuViewModel(LinkType.Instrument, ContextMenuType.Instrument, Link), sender));
        }

        public IMvxAsyncCommand<int> SelectMovementCommand { private get; set; }

        public bool IsPrintAvailable => _part.IsPrintable;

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
            get => _isRestricted;
            set => SetProperty(ref _isRestricted, value);
        }

        public bool IsPaid => IsPrintAvailable;

        /// <summary>
        /// Where the part's print stands for the user; the edition's print window sets it from the
        /// part's price and the active payments. Unknown, it counts as not paid.
        /// </summary>
        public PartPrintStatus PrintStatus { get; set; } = new PartPrintStatus(null, false);

        /// <summary>
        /// The link the part's print window opens with: the part, its pages and its edition.
        /// </summary>
        public PrintNavLink PrintLink => ((InstrumentLinkModel)Link).PrintLink;

        /// <summary>
        /// The part's instrument version, which its print and its pages are known by.
        /// </summary>
        public string Version => _part.InstrumentVersionRef ?? _part.Id;

        /// <summary>
        /// The part's PDF on this computer, once it is there, and its high-quality copy.
        /// </summary>
        public string PDFFilePath { get; set; }

        public string DrmHqFilePath { get; set; }

        /// <summary>
        /// Reads the updater's current text on each access; binding only sees a new value if
        /// something raises a change for this property.
        /// </summary>
        public string RemainedPrintTime => _printTimeUpdater.RemainedPrintTimeLabel;

        public IMvxCommand PrintCommand { get; private set; }

        public IMvxCommand ExpandCommand { get; private set; }

        /// <summary>
        /// The countdown starts from the given remaining time; pair every start with StopPrintTimer
        /// when the entry leaves view.
        /// </summary>
        public void StartPrintTimer(TimeSpan remainedPrintTime)
        {
            _printTimeUpdater.Start(remainedPrintTime, () => RaisePropertyChanged(nameof(RemainedPrintTime)));
            RaisePropertyChanged(nameof(RemainedPrintTime));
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
            foreach(var movement in _part.Movements ?? new List<MovementModel>())
            {
                // SelectMovementCommand is read at click time, so it may be assigned after
                // population; while unset, a tap completes without doing anything.
                var thumb = new MovementViewModel(movement, new MvxAsyncCommand<int>(async order => await (SelectMovementCommand?.ExecuteAsync(order) ?? Task.CompletedTask)));
                Movements.Add(thumb);
            }
        }

        private async Task OnClick()
        {
            try
            {
                // A failing handler is logged as a warning, so a bad link never crashes the tap.
                await _navigateHandler(PrintLink);
            }
            catch (Exception ex)
            {
                MvvmCross.Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<InstrumentViewModel>().Warn("Opening the part's print window failed", ex);
            }
        }        
    }
}
