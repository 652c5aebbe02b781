using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Instrument
{
	public partial class InstrumentSelection2ViewModel : BasePopupViewModel
    {
		public MvxObservableCollectionEx<InstrumentModel> Instruments { get; }
		public MvxObservableCollectionEx<InstrumentModel> SelectedInstruments { get; }
		private string _title;
		private string _subTitle;
		private string _searchTerm;
		private bool _wasLoaded;
		private List<InstrumentModel> _allInstruments;
		private List<InstrumentModel> _previousInstrumentsSelection;
		private readonly IInstrumentRegistryService _instrumentRegistryService;
		private readonly IUserProfileManager _profileManager;
		private readonly IDialogService _popupService;

		public const int ListLimit = 2000;

		public InstrumentSelection2ViewModel(IInstrumentRegistryService instrumentRegistryService) {
			_allInstruments = new List<InstrumentModel>();
			_previousInstrumentsSelection = new List<InstrumentModel>();
			Instruments = new MvxObservableCollectionEx<InstrumentModel>();
			SelectedInstruments = new MvxObservableCollectionEx<InstrumentModel>();
			_instrumentRegistryService = instrumentRegistryService;
			_profileManager = Mvx.IoCProvider.Resolve<IUserProfileManager>();
			_popupService = Mvx.IoCProvider.Resolve<IDialogService>();
			// Done and cancel both close the popup: each choice is saved as it is made.
			SelectInstrumentButtonSelectCommand = new MvxAsyncCommand(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this));
			CancelCommand = SelectInstrumentButtonSelectCommand;
			SelectedInstruments.CollectionChanged += (sender, e) => {
				RaisePropertyChanged(nameof(ButtonBaseColor));
				RaisePropertyChanged(nameof(ButtonFontColor));
			};
		}

		/// <summary>
		/// The popup's button: its title, its colours (active once an instrument is chosen) and what
		/// it does.
		/// </summary>
		public string SelectInstrumentButtonTitle => AppResource.Done;

		public string ButtonBaseColor => SelectedInstruments.Count > 0 ? "#24516B" : "#CCD0D6";

		public string ButtonFontColor => SelectedInstruments.Count > 0 ? "#FFFFFF" : "#33424E";

		public IMvxAsyncCommand SelectInstrumentButtonSelectCommand { get; }

		public string SearchPlaceholder => AppResource.InstrumentSelection_SearchHint;

		/// <summary>
		/// Whether the instrument list has been read.
		/// </summary>
		public bool WasLoaded {
			get => _wasLoaded;
			private set => SetProperty(ref _wasLoaded, value);
		}

		/// <summary>
		/// Height of a row of the chosen instruments.
		/// </summary>
		public int RowHeight { get; } = 44;

		/// <summary>
		/// The instrument list is read again each time the popup is about to appear.
		/// </summary>
		public override void ViewAppearing() {
			base.ViewAppearing();
			_ = ProcessScreenWillAppear();
		}

		/// <summary>
		/// Filters the available list by title; a blank term shows every instrument.
		/// </summary>
		public string SearchTerm {
			get => _searchTerm;
			set {
				if (SetProperty(ref _searchTerm, value))
					PopulateAvailableInstruments();
			}
		}

		/// <summary>
		/// The full instrument list is loaded before the profile's instruments are matched against
		/// it.
		/// </summary>
		private async Task ProcessScreenWillAppear() {
			var profile = _profileManager.Profile;

			_allInstruments = (await Task.Run(() => _instrumentRegistryService.List()))
				.OrderBy(record => record.DisplayOrder)
				.Select(record => new InstrumentModel(ToggleInstrumentSelection, EditInstrumentDetails, record.Name, record.Uic.ToString(), record.IconTag))
				.ToList();
			PopulateAvailableInstruments();

			var previouslySelectedInstruments = profile?.Instruments ?? new List<UserInstrumentModel>();

			_previousInstrumentsSelection = GetPreviouslySelectedInstruments(previouslySelectedInstruments).ToList();

			PopulateSelectedInstruments(previouslySelectedInstruments);
			WasLoaded = true;
		}

		/// <summary>
		/// Selected is set before the popup opens, and the instrument is added only if navigation
		/// succeeded and it is still selected afterwards.
		/// </summary>
		private async Task MarkInstrumentAsSelected(InstrumentModel instrument) {
			instrument.IsSelected = true;

			// A newly picked instrument starts with the first genre, the easiest level and
			// playing alone, which the configuration popup then lets the user change.
			if (instrument.Options == null)
				instrument.Options = new UserInstrumentModel { Uic = instrument.Source, Level = PlayLevel.Easy, Options = PlayOptions.Alone, Genres = new List<GenreType> { Enum.GetValues(typeof(GenreType)).Cast<GenreType>().First() } };

			var configViewModel = new InstrumentConfigurationViewModel(instrument);
			configViewModel.SetupInstrumentDetailsViewModel();
			var navigated = await _popupService.ShowPopup(configViewModel);

			if (navigated && instrument.IsSelected) {

				// Once the list holds ListLimit instruments, the new one is unselected again and
				// an error alert is shown.
				if (SelectedInstruments.Count == ListLimit) {
					instrument.IsSelected = false;

					await _popupService.ShowError(AppResource.InstrumentsAreRequired);
					return;
				}

				SelectedInstruments.Add(instrument);
				InstrumentsChanged(instrument: instrument);
			} else {
				instrument.IsSelected = false;
			}
		}

		/// <summary>
		/// Unselecting needs no popup and is applied right away.
		/// </summary>
		private async Task UnmarkInstrument(InstrumentModel instrument) {
			instrument.IsSelected = false;

			SelectedInstruments.Remove(instrument);
			InstrumentsChanged(removing: true, instrument);
		}

		private async Task ToggleInstrumentSelection(InstrumentModel instrument) {
			if (instrument.IsSelected) {
				await UnmarkInstrument(instrument);
			} else {
				await MarkInstrumentAsSelected(instrument);
			}
		}

		/// <summary>
		/// Opens the configuration of an instrument that is already selected.
		/// </summary>
		private async Task EditInstrumentDetails(InstrumentModel instrument) {
			if (!instrument.IsSelected)
				return;

			var configViewModel = new InstrumentConfigurationViewModel(instrument);
			configViewModel.SetupInstrumentDetailsViewModel();
			if (await _popupService.ShowPopup(configViewModel))
				InstrumentsChanged(instrument: instrument);
		}

		/// <summary>
		/// Shows the instruments whose title contains the search term, up to ListLimit entries.
		/// </summary>
		private void PopulateAvailableInstruments() {
			var term = _searchTerm?.Trim();
			Instruments.ReplaceWith(_allInstruments
				.Where(instrument => string.IsNullOrEmpty(term) || instrument.Title?.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
				.Take(ListLimit));
		}

		/// <summary>
		/// Matches the profile's instruments to the list by UIC; each match is marked selected and
		/// takes the profile's options.
		/// </summary>
		private IEnumerable<InstrumentModel> GetPreviouslySelectedInstruments(IList<UserInstrumentModel> previouslySelectedInstruments) {
			foreach (var userInstrument in previouslySelectedInstruments) {
				var instrument = _allInstruments.FirstOrDefault(item => item.Source == userInstrument.Uic);
				if (instrument == null)
					continue;

				instrument.Options = userInstrument;
				instrument.IsSelected = true;
				yield return instrument;
			}
		}

		private void PopulateSelectedInstruments(IList<UserInstrumentModel> previouslySelectedInstruments) {
			SelectedInstruments.ReplaceWith(_previousInstrumentsSelection);
		}

		/// <summary>
		/// Saves the selected instruments with their options to the user's profile.
		/// </summary>
		private async void InstrumentsChanged(bool removing = false, InstrumentModel instrument = null) {
			var instruments = SelectedInstruments.Select(item => item.Options).Where(options => options != null).ToList();
			try {
				await _profileManager.UpdateProfile(instruments, CancellationToken.None);
			} catch (Exception ex) {
				LogError(nameof(InstrumentsChanged), $"Saving the instruments failed after {(removing ? "removing" : "adding")} {instrument?.Title}", ex);
			}
		}
	}
}
