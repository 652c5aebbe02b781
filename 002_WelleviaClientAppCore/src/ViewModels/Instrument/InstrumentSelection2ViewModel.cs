using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Bridge;
using Wellevia.ClientApp.Core.Services.Localization;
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
		private List<InstrumentModel> _allInstruments;
		private List<InstrumentModel> _previousInstrumentsSelection;

		public const int ListLimit = 2000;

		public InstrumentSelection2ViewModel(IInstrumentRegistryService instrumentRegistryService) {
			_allInstruments = new List<InstrumentModel>();
			_previousInstrumentsSelection = new List<InstrumentModel>();
			Instruments = new MvxObservableCollectionEx<InstrumentModel>();
			SelectedInstruments = new MvxObservableCollectionEx<InstrumentModel>();
		}

		/// <summary>
		/// The full instrument list is loaded before the profile's instruments are matched against
		/// it.
		/// </summary>
		private async Task ProcessScreenWillAppear() {
			var profile = Mvx.IoCProvider.Resolve<LocalUserProfilePersister>().LoadOrCreateProfile();

			_allInstruments = (await PlatformServices.RegistryService.GetInstrumentsAsync()).ToList();
			PopulateAvailableInstruments();

			var previouslySelectedInstruments = profile.Instruments;

			_previousInstrumentsSelection = GetPreviouslySelectedInstruments(previouslySelectedInstruments).ToList();

			PopulateSelectedInstruments(previouslySelectedInstruments);
		}

		/// <summary>
		/// Selected is set before the popup opens, and the instrument is added only if navigation
		/// succeeded and it is still selected afterwards.
		/// </summary>
		private async Task MarkInstrumentAsSelected(InstrumentModel instrument) {
			instrument.Selected = true;

			var configViewModel = new InstrumentConfigurationViewModel(instrument);
			var navigated = await NavigationService.Navigate(configViewModel);

			if (navigated && instrument.Selected) {

				// Once the list holds ListLimit instruments, the new one is unselected again and
				// an error alert is shown.
				if (SelectedInstruments.Count == ListLimit) {
					instrument.Selected = false;

					var alert = new SimpleAlertViewModel(
						title: DisplayString.InstrumentDetails_Selected_ExceedMax_Heading.Translate(),
                        text: DisplayString.InstrumentDetails_Selected_ExceedMax_Body.Translate(),
                        trueText: DisplayString.Common_CloseButtonLabel.Translate(),
                        trueCommand: null,
                        type: SimpleAlertViewModel.AlertType.Error);

					await NavigationService.Navigate(alert);
					return;
				}

				SelectedInstruments.Add(instrument);
				InstrumentsChanged(instrument: instrument);
			}
		}

		/// <summary>
		/// Unselecting needs no popup and is applied right away.
		/// </summary>
		private async Task UnmarkInstrument(InstrumentModel instrument) {
			instrument.Selected = false;

			SelectedInstruments.Remove(instrument);
			InstrumentsChanged(removing: true, instrument);
		}

		private async Task ToggleInstrumentSelection(InstrumentModel instrument) {
			if (instrument.Selected) {
				await UnmarkInstrument(instrument);
			} else {
				await MarkInstrumentAsSelected(instrument);
			}
		}
	}
}
