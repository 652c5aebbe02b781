/*
 * Backs one row for a store item kept on the device (a KdaStoreItem), turning its fields into
 * display texts and a download status line. The constructor creates the row's publisher, select
 * and context-menu commands, then hands the item to SetItem. SetItem is the one place where the
 * item and every derived text are written, whether from the constructor or from the Item setter.
 * The status text normally comes from the item's download state through DownloadStatusText.
 * SetDownloadStatusText replaces it with a progress percentage until the next SetItem.
 */
using System;
using System.Linq;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Profiles;
using System.Threading.Tasks;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class OfflineItemViewModel : BaseItemViewModel
    {
        private readonly IUploadService _uploadService;
        /// <summary>
        /// Receives every navigation this row starts, for the publisher page and for the item
        /// itself; the caller decides how a link is opened.
        /// </summary>
        private readonly Func<NavLink, Task> _navigateHandler;
        /// <summary>
        /// Written only by SetItem, so the display texts always describe this item; null after
        /// SetItem(null).
        /// </summary>
        private KdaStoreItem _item;
        private bool _statusIsVisible;
        private string _status;
        private bool _loaded;

        public OfflineItemViewModel(IUploadService uploadService, KdaStoreItem item, Func<NavLink, Task> navigateHandler)
        {
            _uploadService = uploadService;
            _navigateHandler = navigateHandler;

            // Each command reads _item when it runs, not when it is built, so it acts on whatever
            // item the latest SetItem installed.
            ShowPublisherCommand = new MvxAsyncCommand(async () =>
            {
                // Does nothing while the row is disabled or the item has no publisher, so an
                // unpublished item never navigates.
                if (IsEnabled == false || _item?.PublisherId == null)
                    return;

                var publisherLink = new PublisherLink
                {
                    Id = _item.PublisherId,
                    Name = _item.Publisher
                };

                // The handler's task is awaited, so the command finishes only when the navigation
                // does.
                await _navigateHandler(new NavLink(publisherLink.Id, LinkType.Publisher, publisherLink.Name));
            });

            // A click on the row opens the stored part in the score viewer.
            SelectCommand = new MvxAsyncCommand(() => _navigateHandler(new NavLink(_item.Id, (LinkType)_item.ResourceType, _item.Title)));

            // The row's menu runs its entries for the stored item it shows then.
            ShowContextMenuCommand = new MvxAsyncCommand<object>(sender => dialogService.ShowContextMenu(ContextMenu = new ContextMenuViewModel(LinkType.Instrument, ContextMenuType.Downloaded, new LinkModel { LinkType = (LinkType)_item.ResourceType, ResourceRef = _item.Id }), sender));

            // Fills the display fields from the given item; a null item gives empty texts and no
            // status.
            SetItem(item);
        }

        public IMvxCommand ShowPublisherCommand { get; set; }

        /// <summary>
        /// Setting the item rewrites all display fields through SetItem.
        /// </summary>
        public KdaStoreItem Item
        {
            get => _item;
            set => SetItem(value);
        }

        /// <summary>
        /// This and the display texts below are set only by SetItem.
        /// </summary>
        public string Title { get; private set; }
        public string Instrumentation { get; private set; }

        /// <summary>
        /// One model per comma-separated entry of the item's icon text, so "a,b" gives two; null
        /// when the item has no icon text.
        /// </summary>
        public System.Collections.Generic.IList<InstrumentationModel> InstrumentationIcons {
            get;
            private set;
        }

        public string Publisher { get; private set; }
        public string Genre { get; private set; }
        public string Opus { get; private set; }

        public string Cover { get; private set; }

        public string Artist { get; private set; }

        /// <summary>
        /// True while the item's download is in progress, and forced true by SetDownloadStatusText.
        /// </summary>
        public bool StatusIsVisible
        {
            get => _statusIsVisible;
            set
            {
                SetProperty(ref _statusIsVisible, value);
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                SetProperty(ref _status, value);
            }
        }

        public override bool IsSaveToLibraryVisible { get; }

        /// <summary>
        /// Whether all of the item's pages are on the device.
        /// </summary>
        public bool IsDownloaded => _item?.DownloadStatus == (int)DownloadStatus.Downloaded;

        /// <summary>
        /// SetItem sets this false before it rewrites the fields and true after, so a view can tell
        /// when the texts are complete.
        /// </summary>
        public bool Loaded
        {
            get => _loaded;
            private set => SetProperty(ref _loaded, value);
        }

        /// <summary>
        /// Writes _item first, then derives each text from it, then the status line.
        /// </summary>
        public void SetItem(KdaStoreItem item)
        {
            Loaded = false;
            _item = item;

            if (item == null)
            {
                Title = string.Empty;
                Instrumentation = string.Empty;
                Publisher = string.Empty;
                Genre = string.Empty;
                Opus = string.Empty;
                Cover = string.Empty;
                Artist = string.Empty;
            }
            else
            {
                Title = item.Title;
                Instrumentation = item.Instrumentation;

                // The store item keeps the icons as one comma-separated text.
                InstrumentationIcons = item.InstrumentationIcons?.Split(',').Select(icon => new InstrumentationModel(icon, null)).ToList();
                var publisher = item.Publisher;
                // A publisher named P shows as "Distributed by P"; a missing publisher gives an
                // empty text, not null.
                Publisher = publisher != null ? $"Distributed by {item.Publisher}" : string.Empty;
                Genre = item.Genre;
                // An opus of 27 shows as "Op.27".
                Opus = $"Op.{item.Opus}";
                Cover = item.Cover;
                // An item without an artist shows no artist line.
                Artist = item.Artist == null ? null : $"by {item.Artist}";
            }

            // Only an in-progress download shows the line; for other states the text is still set
            // but stays hidden.
            StatusIsVisible = item?.DownloadStatus == (int)DownloadStatus.InProgress;
            // The status line names the item's download state.
            Status = item == null ? null : DownloadStatusText((DownloadStatus)item.DownloadStatus);

            Loaded = true;
        }

        /// <summary>
        /// The status line's text for a download state.
        /// </summary>
        private static string DownloadStatusText(DownloadStatus status)
        {
            // Any state other than the three listed falls to the pending text.
            switch (status)
            {
                case DownloadStatus.InProgress:
                    return AppResource.DownloadStatus_InProgress;
                case DownloadStatus.Downloaded:
                    return AppResource.AvailableOffline;
                case DownloadStatus.Error:
                    return AppResource.DownloadStatus_Error;
                default:
                    return AppResource.DownloadStatus_Pending;
            }
        }

        /// <summary>
        /// Takes a percentage, so 40 shows "Downloading... (40%)"; it overrides the state text
        /// until SetItem runs again.
        /// </summary>
        public void SetDownloadStatusText(int downloadStatus)
        {
            StatusIsVisible = true;
            Status = $"Downloading... ({downloadStatus}%)";
        }
    }
}
