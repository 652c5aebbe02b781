/*
 * Builds an instrument navigation link by asking the store item service for the instrument and its
 * edition, then wrapping the two together in an InstrumentNavLink.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Factory
{
	public class InstrumentNavLinkFactory : IInstrumentNavLinkFactory
	{
		private readonly IKdaStoreItemService _kdaSoreItemService;
		private readonly IDialogService _dialogService;

		public InstrumentNavLinkFactory(IKdaStoreItemService kdaSoreItemService, IDialogService dialogService)
		{
			_kdaSoreItemService = kdaSoreItemService;
			_dialogService = dialogService;
		}

		/// <summary>
		/// Only instrumentId and isInstrumentVersion reach the request; the other parameters are
		/// accepted but not used.
		/// </summary>
		public async Task<InstrumentNavLink> CreateBy(string instrumentId = null, bool isInstrumentVersion = false,
			int? startingPage = null, string layerId = null, LinkType linkType = LinkType.Instrument, string shareId = null)
		{
			// The id and the version flag go to the service unchanged. The result is read right
			// away, so a null answer would throw here.
			var instrument = await _kdaSoreItemService.GetInstrumentEditionById(instrumentId, isInstrumentVersion);
			return new InstrumentNavLink(instrument.Instrument, instrument.Edition);
		}
	}
}
