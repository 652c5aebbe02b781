using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Bridge.Props;
using Wellevia.ClientApp.Core.Services.Localization;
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
		public MvxCommand<int> UpdateLevelCommand { get; }
		public IList<InstrumentDetailSelectableItemModel> Genres { get; private set; }
		public IList<InstrumentDetailSelectableItemModel> PlayModes { get; private set; }
		public string GenreCaption { get; private set; }
		public string ModeOfPlayingCaption { get; private set; }

		public string SelectedInstrument {
			set => RaiseAndSetIfChanged(ref _selectedInstrument, value);
		}

		public string SelectedInstrumentIcon {
			set => RaiseAndSetIfChanged(ref _selectedInstrumentIcon, value);
		}

		/// <summary>
		/// The Add action is allowed once at least one genre or one play mode is selected.
		/// </summary>
		public bool HasValidState => Genres.Any(model => model.Selected) || PlayModes.Any(model => model.Selected);

		public InstrumentConfigurationViewModel(InstrumentModel instrument) {
			_instrument = instrument;
			UpdateLevelCommand = new MvxCommand<int>(UpdatePlayLevel);
		}

		public int PlayLevel {
			set => RaiseAndSetIfChanged(ref _selectedPlayLevel, value);
		}

		public ICommand AddInstrumentCommand => _addInstrument ?? (_addInstrument = new MvxCommand(AddInstrument));

		public void SetupInstrumentDetailsViewModel() {
			// Throws if the instrument has no genres; the first genre decides which entry starts
			// selected.
			var genreType = _instrument.Genres.First();

			Genres = new List<InstrumentDetailSelectableItemModel>();

			// Builds one entry per GenreType value from 0 through AtonalEclectic, so the enum
			// values are assumed to be contiguous from zero.
			for (var i = 0; i <= (int)GenreType.AtonalEclectic; i++) {
				Genres.Add(new InstrumentDetailSelectableItemModel((GenreType)i, (GenreType)i == genreType));
			}

			PlayLevel = _instrument.PlayLevel ?? 0;

			// A missing IsMajorMinor counts as major/minor.
			var isMajorMinorDiv = _instrument.IsMajorMinor ?? true;

			var defaultMajorMinorSelection = _instrument.SupportsMajorMinor.HasValue
											&& _instrument.SupportsMajorMinor.Value;

			var isSingleDual = !isMajorMinorDiv;

		    // For view-only string or double instruments, both play modes start selected.
		    var defaultMajorMinorAndSingleDualSelection = _instrument is ViewInstrumentModel viewInstrumentModel
		                                                  && (viewInstrumentModel.IsViewOnlyStringInstrumentModel()
		                                                      || viewInstrumentModel.IsViewOnlyDoubleForInstrumentModel());
		    
		    PlayModes = new List<InstrumentDetailSelectableItemModel> {
				new InstrumentDetailSelectableItemModel(DisplayString.InstrumentDetails_Reported__MajorMinor.Translate(), DisplayString.InstrumentDetails_Reported__MajorMinor_Abbreviated.Translate(), isMajorMinorDiv,
					selected: isMajorMinorDiv == defaultMajorMinorSelection || defaultMajorMinorAndSingleDualSelection),
				new InstrumentDetailSelectableItemModel(DisplayString.InstrumentDetails_Reported_SingleDual.Translate(), DisplayString.InstrumentDetails_Reported_SingleDual_Abbreviated.Translate(), isSingleDual,
					selected: isSingleDual != defaultMajorMinorSelection || defaultMajorMinorAndSingleDualSelection)
			};

			OnPropertyChanged(nameof(Genres));
			OnPropertyChanged(nameof(PlayModes));

			GenreCaption = DisplayString.InstrumentDetails_Genres.Translate();
			ModeOfPlayingCaption = DisplayString.InstrumentDetails_ModeOfPlaying.Translate();

			OnPropertyChanged(nameof(GenreCaption));
			OnPropertyChanged(nameof(ModeOfPlayingCaption));

			// Handlers are attached after the lists are filled, so building the initial selection
			// raises no change events.
			foreach (var item in Genres) {
				item.PropertyChanged += ChildPropertyChanged;
			}

			foreach (var item in PlayModes) {
				item.PropertyChanged += ChildPropertyChanged;
			}
		}

		private void AddInstrument() {
			if (HasValidState == false) {
				return;
			}

			// The play level is written even when nothing else changed.
			_instrument.PlayLevel = _selectedPlayLevel;
			var isMajorMinor = PlayModes.First().Selected;

			// The cache is invalidated only when the mode was unset or actually changed.
			if (_instrument.IsMajorMinor.HasValue == false || isMajorMinor != _instrument.IsMajorMinor.Value) {

			    // A view-only string or double instrument with single/dual chosen takes its
			    // SupportsMajorMinor value instead of false.
			    if (isMajorMinor == false 
                    && _instrument is ViewInstrumentModel viewInstrumentModel
		            && (viewInstrumentModel.IsViewOnlyStringInstrumentModel()
		                || viewInstrumentModel.IsViewOnlyDoubleForInstrumentModel())) {
			        _instrument.IsMajorMinor = _instrument.SupportsMajorMinor;
			    }
			    else {
			        _instrument.IsMajorMinor = isMajorMinor;
			    }

				MessageService.Send<InstrumentRegistryCacheInvalidated>();
			}

			// Throws if no genre is selected, which HasValidState alone does not rule out when
			// only a play mode is selected.
			var selectedGenre = Genres.First(model => model.Selected).GenreType;

		    if (_instrument.Genres.First() != selectedGenre) {
		        _instrument.Genres = selectedGenre.ToItem().Yield();
				MessageService.Send<InstrumentRegistryCacheInvalidated>();
			}

			NavigationService.Close(this);
		}

		private void ChildPropertyChanged(object sender, PropertyChangedEventArgs e) {
			switch (e.PropertyName) {

				case nameof(InstrumentDetailSelectableItemModel.Selected):

					if (sender is InstrumentDetailSelectableItemModel model) {
						// Genres behave like radio buttons: any change leaves only the sender
						// selected.
						if (Genres.Contains(model)) {
							foreach (var item in Genres) {
								item.Selected = item == model;
							}
						}

						// The two play modes are kept opposite each other, so unselecting one
						// selects the other.
						if (PlayModes.Contains(model)) {
							foreach (var playMode in PlayModes) {
								if (playMode != model) {
									playMode.Selected = !model.Selected;
								}
							}
						}
					}

					break;
			}

			OnPropertyChanged(nameof(HasValidState));
		}

		/// <summary>
		/// Negative levels are clamped to 0.
		/// </summary>
		private void UpdatePlayLevel(int value) => PlayLevel = Math.Max(value, 0);
	}
}
