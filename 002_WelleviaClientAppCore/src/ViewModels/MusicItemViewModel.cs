using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Music;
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

        public MusicItemViewModel(MusicItemModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
        {
            _navigateHandler = navigateHandler;
            _libraryService = libraryService;
            _item = item;
            ShowPublisherCommand = new MvxAsyncCommand(async () =>
            {
                // Navigation and saving the recent publisher start together, so neither waits for
                // the other; if either fails, the awaited task fails.
                await Task.WhenAll(
                    navigateHandler(new NavLink(item.Publisher.IdForNav, _item.Publisher.LinkType)),
                    _libraryService.SaveRecentPublisher(item.Publisher));
            });
        }

        public MusicItemModel Model => _item;



        public string Title => _item.Title;

        /// <summary>
        /// Null when the item has no composer.
        /// </summary>
        public string Artist => _item.Composer?.Name;

        public string Instrumentation => _item.Instrumentation;

        public IList<InstrumentationModel> InstrumentationIcons
        {
            get;
            private set;
        }
        public string Publisher => _item.Publisher?.Name;

        public string Genre => _item.Genre?.Name;

        public string Opus => _item.Opus;

        /// <summary>
        /// True only with two or more icons; a null list counts as zero.
        /// </summary>
        public bool HasMultiInstruments => (InstrumentationIcons?.Count ?? 0) > 1;

        public bool IsIpRestricted { get; private set; } = false;

        /// <summary>
        /// Offered only when the item is not in the library and is not restricted; an InLibrary of
        /// false, not just "not true", is required.
        /// </summary>
        public override bool IsSaveToLibraryVisible => _item.InLibrary == false && !IsIpRestricted;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// The cover path is appended to the API base URL as given, so it must fit that URL's form.
        /// </summary>
        public string HeaderCover => ApiConstants.ApiUrl + _item.Cover;

        public IMvxCommand ShowPublisherCommand { get; set; }

        public string Cover => CoverPath;
    }
}
