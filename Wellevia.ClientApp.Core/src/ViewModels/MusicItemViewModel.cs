using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Catalogue entry for one music item, with a link to its publisher.
    /// </summary>
    public class MusicItemViewModel : BaseItemViewModel, ICommonContentItemViewModel
    {
        private readonly Func<NavLink, Task> _navigateHandler;
        private readonly ILibraryService _libraryService;
        private readonly MusicItemModel _item;
        private bool _isSelected;
        private bool _isEditing;
        private bool _isOverlay;
        private bool _isPartInfoVisible;
        private int _currentTrackIndex = -1;

        public MusicItemViewModel(MusicItemModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
        {
            _navigateHandler = navigateHandler;
            _libraryService = libraryService;
            _item = item;
            ItemId = item.Id;
            Link = item.Link;
            Type = item.Link?.LinkType ?? LinkType.Edition;
            InstrumentationIcons = InstrumentationModel.CreateInstance(item.InstrumentationIcons);
            IsIpRestricted = item.IsIpRestricted;
            ShowPublisherCommand = new MvxAsyncCommand(async () =>
            {
                // Items without a publisher have no page to open.
                if (string.IsNullOrEmpty(item.Publisher?.Id))
                    return;

                await navigateHandler(new NavLink(item.Publisher.Id, LinkType.Publisher, item.Publisher.Name));
            });
            // A row's click opens its item by its link, as a library row does: a part in the viewer,
            // an edition's page, an upload.
            SelectCommand = new MvxAsyncCommand(() => _navigateHandler(new NavLink(Link?.ResourceRef ?? ItemId, Type, Title)));
        }

        public MusicItemModel Model => _item;



        public string Title => _item.Title;

        /// <summary>
        /// Null when the item has no artist.
        /// </summary>
        public string Artist => _item.Artist?.Name;

        public string Instrumentation => _item.Instrumentation;

        public IList<InstrumentationModel> InstrumentationIcons
        {
            get;
            private set;
        }
        public string Publisher => _item.Publisher?.Name;

        public string Genre => _item.Genre.ToBulletDelimittedList();

        public string Opus => _item.Opus;

        /// <summary>
        /// True only with two or more icons; a null list counts as zero.
        /// </summary>
        public bool HasMultiInstruments => (InstrumentationIcons?.Count ?? 0) > 1;

        public bool IsIpRestricted { get; private set; } = false;

        /// <summary>
        /// Offered only when the item is not saved to the library and is not restricted.
        /// </summary>
        public override bool IsSaveToLibraryVisible => !IsSaved && !IsIpRestricted;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Whether the row is shown in a playlist being edited: a check box instead of its content.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set => SetProperty(ref _isEditing, value);
        }

        /// <summary>
        /// Picks or unpicks the item (IsSelected) while its playlist is edited.
        /// </summary>
        public IMvxCommand SelectItemCommand => new MvxCommand(() =>
        {
            IsSelected = !IsSelected;
            RaisePropertyChanged(nameof(CheckIconName));
        });

        /// <summary>
        /// Image of the check box: the check circle while the item is picked, none otherwise.
        /// </summary>
        public string CheckIconName => IsSelected ? "IconSolidCircle" : null;

        /// <summary>
        /// The cover asset's URL; null when the item has no cover.
        /// </summary>
        public string HeaderCover => _item.Cover?.Url;

        public IMvxCommand ShowPublisherCommand { get; set; }

        public string Cover => _item.Cover?.Url;

        #region Row state, as the list showing the item sets it

        /// <summary>
        /// Whether the row's overlay (its clickable layer and image layers) shows.
        /// </summary>
        public bool IsOverlay
        {
            get => _isOverlay;
            set => SetProperty(ref _isOverlay, value);
        }

        /// <summary>
        /// Whether the row shows the part info of the item.
        /// </summary>
        public bool IsPartInfoVisible
        {
            get => _isPartInfoVisible;
            set => SetProperty(ref _isPartInfoVisible, value);
        }

        /// <summary>
        /// Index of the item's track that plays; -1 while none does.
        /// </summary>
        public int CurrentTrackIndex
        {
            get => _currentTrackIndex;
            set => SetProperty(ref _currentTrackIndex, value);
        }

        /// <summary>
        /// The overlay's image layers, each by its attribute ("imageUrl").
        /// </summary>
        public Dictionary<string, string> FirstLayer { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> SecondLayer { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Text colours of the title and subtitle, as hex strings; null keeps the row's own.
        /// </summary>
        public string TitleColor { get; set; }

        public string SubtitleColor { get; set; }

        /// <summary>
        /// The text the subtitle scrolls through while hovered, and its speed.
        /// </summary>
        public string HoveringText { get; set; }

        public double HoverSpeed { get; set; }

        /// <summary>
        /// Titles of the row's actions.
        /// </summary>
        public string ActionTitle1 { get; set; }

        public string ActionTitle2 { get; set; }

        public string ActionTitle3 { get; set; }

        public string ActionTitle4 { get; set; }

        #endregion
    }
}
