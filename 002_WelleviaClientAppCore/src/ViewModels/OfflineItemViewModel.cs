using System;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils.Http;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Offline;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Row view model for one downloaded store item; all display fields are derived from the item
    /// in SetItem and are empty strings when the item is null.
    /// </summary>
    public class OfflineItemViewModel : BaseItemViewModel
    {
        private readonly IUploadService _uploadService;
        private readonly Func<NavLink, Task> _navigateHandler;
        private DorvoliaStoreItem _item;
        private bool _statusIsVisible;
        private string _status;

        public OfflineItemViewModel(IUploadService uploadService, DorvoliaStoreItem item, Func<NavLink, Task> navigateHandler)
        {
            _uploadService = uploadService;
            _navigateHandler = navigateHandler;

            // Built before SetItem so the command exists even when the item is null; it reads
            // _item at execution time, so it follows later SetItem calls.
            ShowPublisherCommand = new MvxAsyncCommand(async () =>
            {
                // Does nothing while links are disabled or the item has no publisher, so an
                // unpublished item never navigates.
                if (LinkIsAvailable == false || _item?.Model?.Publisher == null)
                    return;

                // The link is marked as followed and verified regardless of the user's real state.
                var publisherLink = new PublisherLink
                {
                    Id = _item.Model.Publisher.Id,
                    Url = _item.Model.Publisher.Url,
                    FollowingState = FollowingStates.Following,
                    Title = _item.Model.Publisher.Name,
                    WelleviaId = _item.Model.Publisher.Id,
                    Verified = true,
                    CoverUrl = _item.Model.Assets.CoverImage.Path
                };

                await _navigateHandler(new UploadPublisherNavLink(publisherLink));
            });

            SetItem(item);
        }

        public IMvxCommand ShowPublisherCommand { get; set; }

        public string Title { get; private set; }
        public string Instrumentation { get; private set; }

        public System.Collections.Generic.IList<InstrumentationModel> InstrumentationIcons {
            get;
            private set;
        }

        public string Publisher { get; private set; }
        public string Genre { get; private set; }
        public string Opus { get; private set; }

        public string Cover { get; private set; }

        public string Artist { get; private set; }

        public bool StatusIsVisible
        {
            get => _statusIsVisible;
            set
            {
                RaiseAndSetIfChanged(ref _statusIsVisible, value);
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                RaiseAndSetIfChanged(ref _status, value);
            }
        }

        public override bool IsSaveToLibraryVisible { get; }

        /// <summary>
        /// Loaded is false while fields are rewritten and true afterwards, so observers can ignore
        /// the intermediate values.
        /// </summary>
        public void SetItem(DorvoliaStoreItem item)
        {
            Loaded = false;
            _item = item;

            if (item == null)
            {
                // InstrumentationIcons is not reset here, so it keeps the previous item's list
                // when the item is cleared.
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
                Title = item.Model.Title;
                Instrumentation = string.Join(" ", item.Model.Assets.InstrumentationScoreList);

                InstrumentationIcons = item.Model.Assets.InstrumentationScoreList;
                var publisher = item.Model.Publisher;
                Publisher = publisher != null ? $"Distributed by {item.Model.Publisher?.Name}" : string.Empty;
                Genre = item.Model.Genre?.Name;
                // An item without an opus number still yields "Op." with nothing after it.
                Opus = $"Op.{item.Model.OpusNumber}";
                Cover = item.Model.Assets.CoverImage.Path;
                // With both names set this gives "by Jane Doe"; a missing first name leaves a
                // leading space, as in "by  Doe".
                Artist = item.Model.Publisher?.Person == null ? null : $"by {string.Join(" ", new[] { item.Model.Publisher?.Person.FirstName, item.Model.Publisher?.Person.LastName })}";
            }

            // Only an item already in the Downloading state shows its status line; otherwise the
            // line is hidden until progress arrives.
            StatusIsVisible = item?.Status == DorvoliaStoreItemStatus.Downloading;

            Loaded = true;
        }

        /// <summary>
        /// Expects a percentage from 0 to 100, so 42 shows "Downloading... (42%)"; any call also
        /// makes the status visible.
        /// </summary>
        public void SetDownloadStatusText(int downloadStatus)
        {
            StatusIsVisible = true;
            Status = $"Downloading... ({downloadStatus}%)";
        }
    }
}
