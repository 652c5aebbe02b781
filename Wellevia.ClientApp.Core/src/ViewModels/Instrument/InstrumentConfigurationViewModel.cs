using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Instrument {
	/// <summary>
	/// Popup where the user sets genre, play level and mode of playing for one instrument; the
	/// choices are written back onto that instrument only when AddInstrument succeeds.
	/// </summary>
	public class InstrumentConfigurationViewModel : BasePopupViewModel {
		private readonly InstrumentModel _instrument;
		private int _selectedPlayLevel;
		private string _selectedInstrument;
		private string _selectedInstrumentIcon;
		private ICommand _addInstrument;
		private bool _wasLoaded;
		private const double TableRowHeight = 30;
		public MvxCommand<int> UpdateLevelCommand { get; }
		public IList<InstrumentDetailSelectableItemModel> Genres { get; private set; }
		public IList<InstrumentDetailSelectableItemModel> PlayModes { get; private set; }
		public string GenreCaption { get; private set; }
		public string ModeOfPlayingCaption { get; private set; }

		public string SelectedInstrument {
			get => _selectedInstrument;
			set => SetProperty(ref _selectedInstrument, value);
		}

		public string SelectedInstrumentIcon {
			get => _selectedInstrumentIcon;
			set => SetProperty(ref _selectedInstrumentIcon, value);
		}

		/// <summary>
		/// The Add action is allowed once at least one genre or one play mode is selected.
		/// </summary>
		public bool HasValidState => Genres.Any(model => model.IsSelected) || PlayModes.Any(model => model.IsSelected);

		public InstrumentConfigurationViewModel(InstrumentModel instrument) {
			_instrument = instrument;
			UpdateLevelCommand = new MvxCommand<int>(UpdatePlayLevel);
			CancelCommand = new MvxCommand(() => CompletionSource?.TrySetResult(false));
		}

		/// <summary>
		/// The confirm button: its title and its colours (active while the choices are valid).
		/// </summary>
		public string SubmitButtonTitle => AppResource.InstrumentOptions_AddInstrument;

		public string ButtonBaseColor => HasValidState ? "#24516B" : "#CCD0D6";

		public string ButtonFontColor => HasValidState ? "#FFFFFF" : "#33424E";

		/// <summary>
		/// The header's picture and colour, as the opener sets them.
		/// </summary>
		public string ImagePath { get; set; }

		public string TopBackgroundColor { get; set; }

		/// <summary>
		/// The tables of the ways of playing and of the genres are as high as their rows.
		/// </summary>
		public bool IsPlayStyleTableHidden => (PlayModes?.Count ?? 0) == 0;

		public double PlayStyleTableHeight => (PlayModes?.Count ?? 0) * TableRowHeight;

		public double RelatedMusicGenresTableHeight => (Genres?.Count ?? 0) * TableRowHeight;

		/// <summary>
		/// The highest play level the slider reaches.
		/// </summary>
		public int MaxValue => Enum.GetValues(typeof(PlayLevel)).Length - 1;

		public string EasyLevelText => AppResource.PlayLevel_Easy;

		public string MediumLevelText => AppResource.PlayLevel_Medium;

		public string HardLevelText => AppResource.PlayLevel_Hard;

		/// <summary>
		/// Whether the choices have been set up from the instrument.
		/// </summary>
		public bool WasLoaded {
			get => _wasLoaded;
			private set => SetProperty(ref _wasLoaded, value);
		}

		public int PlayLevel {
			get => _selectedPlayLevel;
			set => SetProperty(ref _selectedPlayLevel, value);
		}

		public ICommand AddInstrumentCommand => _addInstrument ?? (_addInstrument = new MvxCommand(AddInstrument));

		public void SetupInstrumentDetailsViewModel() {
			// Throws if the instrument has no genres; the first genre decides which entry starts
			// selected.
			var genreType = _instrument.Options.Genres.First();

			Genres = new List<InstrumentDetailSelectableItemModel>();

			// Builds one entry per GenreType value, named after the value so that its resource
			// name is GenreType_<name>.
			foreach (GenreType genre in Enum.GetValues(typeof(GenreType))) {
				Genres.Add(new InstrumentDetailSelectableItemModel(genre.ToString(), nameof(GenreType) + "_", null, (int)genre) { IsSelected = genre == genreType });
			}

			PlayLevel = (int)_instrument.Options.Level;

			SelectedInstrument = _instrument.Title;
			SelectedInstrumentIcon = _instrument.IconTag;

			// One entry per play option; the options the instrument already has start selected.
			PlayModes = new List<InstrumentDetailSelectableItemModel>();
			foreach (PlayOptions option in Enum.GetValues(typeof(PlayOptions))) {
				PlayModes.Add(new InstrumentDetailSelectableItemModel(option.ToString(), nameof(PlayOptions) + "_", null, (int)option) { IsSelected = _instrument.Options.Options.HasFlag(option) });
			}

			RaisePropertyChanged(nameof(Genres));
			RaisePropertyChanged(nameof(PlayModes));

			GenreCaption = AppResource.InstrumentOptions_Genres;
			ModeOfPlayingCaption = AppResource.InstrumentOptions_ModeOfPlaying;

			RaisePropertyChanged(nameof(GenreCaption));
			RaisePropertyChanged(nameof(ModeOfPlayingCaption));

			// Handlers are attached after the lists are filled, so building the initial selection
			// raises no change events.
			foreach (var item in Genres) {
				item.PropertyChanged += ChildPropertyChanged;
			}

			foreach (var item in PlayModes) {
				item.PropertyChanged += ChildPropertyChanged;
			}

			RaisePropertyChanged(nameof(IsPlayStyleTableHidden));
			RaisePropertyChanged(nameof(PlayStyleTableHeight));
			RaisePropertyChanged(nameof(RelatedMusicGenresTableHeight));
			WasLoaded = true;
		}

		private void AddInstrument() {
			if (HasValidState == false) {
				return;
			}

			// The play level is written even when nothing else changed.
			_instrument.Options.Level = (PlayLevel)_selectedPlayLevel;

			// The selected play modes are combined into the instrument's options.
			_instrument.Options.Options = PlayModes.Where(model => model.IsSelected)
				.Aggregate((PlayOptions)0, (options, model) => options | (PlayOptions)model.Value);

			// Throws if no genre is selected, which HasValidState alone does not rule out when
			// only a play mode is selected.
			var selectedGenre = (GenreType)Genres.First(model => model.IsSelected).Value;

		    if (_instrument.Options.Genres.First() != selectedGenre) {
		        _instrument.Options.Genres = new List<GenreType> { selectedGenre };
			}

			CompletionSource?.TrySetResult(true);
		}

		private void ChildPropertyChanged(object sender, PropertyChangedEventArgs e) {
			switch (e.PropertyName) {

				case nameof(InstrumentDetailSelectableItemModel.IsSelected):

					if (sender is InstrumentDetailSelectableItemModel model) {
						// Genres behave like radio buttons: choosing one leaves only the sender
						// selected.
						if (Genres.Contains(model) && model.IsSelected) {
							foreach (var item in Genres) {
								item.IsSelected = item == model;
							}
						}

					}

					break;
			}

			RaisePropertyChanged(nameof(HasValidState));
			RaisePropertyChanged(nameof(ButtonBaseColor));
			RaisePropertyChanged(nameof(ButtonFontColor));
		}

		/// <summary>
		/// Negative levels are clamped to 0.
		/// </summary>
		private void UpdatePlayLevel(int value) => PlayLevel = Math.Max(value, 0);
	}
}
