/*
 * Backs the popup for a new playlist: it holds the name, the public or private mode and one
 * selectable item per genre, and ends through CompletionSource. Each genre item calls back into
 * ChildPropertyChanged, which disables the unselected genres once the selection reaches the genre
 * limit and enables them all again below it. OkCommand requires a name and HasValidState before it
 * completes with true; CancelCommand completes with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PlaylistPopupViewModel : BasePopupViewModel
    {
        #region Init

        public PlaylistPopupViewModel()
        {
            ToggleToPublicCommand = new MvxCommand(ToggleToPublic);
            ToggleToPrivateCommand = new MvxCommand(ToggleToPrivate);
            // Confirming or cancelling ends the popup with its result; a name that is missing
            // keeps the popup open with the name's validation message.
            OkCommand = new MvxCommand(() =>
            {
                if (string.IsNullOrWhiteSpace(Name))
                    ValidationMessage = Localization.Default.GetText("NameIsRequired");
                else if (HasValidState)
                    CompletionSource?.TrySetResult(true);
            });
            CancelCommand = new MvxCommand(() => CompletionSource?.TrySetResult(false));
            // Constructors run after field initializers, so GenreTypes is already filled when
            // SetupViewModel builds the genre items from it.
            SetupViewModel();
        }

        #endregion

        #region Properties

        private string _name;
        private PlaylistMode _mode;
        private bool _isPublicModeDisabled;

        [RequiredValidation("NameIsRequired", Validation.Messages.MessageSeverity.Error)]
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        /// <summary>
        /// IsPublic is derived from Mode, so each set raises it as well, even when the value is
        /// unchanged.
        /// </summary>
        public PlaylistMode Mode { get => _mode; set { SetProperty(ref _mode, value); RaisePropertyChanged(nameof(IsPublic)); } }
        public List<GenreType> GenreTypes = Enum.GetValues(typeof(GenreType)).Cast<GenreType>().ToList();
        public bool IsPublicModeDisabled { get => _isPublicModeDisabled; set => SetProperty(ref _isPublicModeDisabled, value); }

        /// <summary>
        /// The most characters a playlist's name may have.
        /// </summary>
        public int NameLenghtLimit { get; } = 250;

        public string CreatePlaylistLabelText => Localization.Default.GetText("CreatePlaylistLabelText");

        public IList<InstrumentDetailSelectableItemModel> Genres { get; private set; }

        /// <summary>
        /// True when the name is non-empty and the selected genres hold at most five distinct
        /// Values; null items are skipped. Three genres selected counts 3 and passes.
        /// </summary>
        public bool HasValidState
        {
            get => !string.IsNullOrEmpty(Name) &&
                Genres.Where(genreItem => genreItem?.IsSelected == true).GroupBy(filteredGenre => filteredGenre.Value).Count() <= 5;
        }


        public bool IsPublic { get => Mode == PlaylistMode.Public; }

        /// <summary>
        /// Why the playlist can't be created yet; empty while there is nothing to tell. Raised on
        /// each set: the popup empties its label as the name is typed, so a second Create shows it again.
        /// </summary>
        public string ValidationMessage { get => _validationMessage; set { _validationMessage = value; RaisePropertyChanged(); } }
        private string _validationMessage;

        #endregion

        #region Commands

        public IMvxCommand ToggleToPublicCommand { get; }

        public IMvxCommand ToggleToPrivateCommand { get; }

        #endregion

        #region methods

        private void ToggleToPublic()
        {
            Mode = PlaylistMode.Public;
        }

        private void ToggleToPrivate()
        {
            Mode = PlaylistMode.Private;
        }

        private void SetupViewModel()
        {
            // One item per enum value, built from the value's name, an empty string,
            // ChildPropertyChanged and the numeric value, which HasValidState groups by.
            Genres = GenreTypes.Select(genre => new InstrumentDetailSelectableItemModel(genre.ToString(), string.Empty, ChildPropertyChanged, (int)genre)).ToList();
        }

        private void ChildPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var selectedTypes = Genres.Where(model => model.IsSelected).Count();

            switch (e.PropertyName)
            {
                case nameof(InstrumentDetailSelectableItemModel.IsSelected):
                    // More than the limit minus one means the limit is reached: for a limit of 5,
                    // the fifth selection disables the rest, and deselecting one (count 4) enables
                    // them all again.
                    if (selectedTypes > Utils.Constants.Collection.CollectionGenreTypesMax - 1)
                    {
                        // Only unselected items are disabled, leaving the chosen ones as they are.
                        Genres.Where(model => !model.IsSelected).ToList().ForEach(model => model.Enabled = false);
                    }
                    else
                    {
                        Genres.ToList().ForEach(model => model.Enabled = true);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
