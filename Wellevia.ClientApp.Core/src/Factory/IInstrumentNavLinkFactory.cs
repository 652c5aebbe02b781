using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Factory
{
    public interface IInstrumentNavLinkFactory
    {
        /// <summary>
        /// startingPage is nullable so the caller can leave the page unset; the link type defaults
        /// to Instrument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<InstrumentNavLink> CreateBy(string instrumentId, bool isInstrumentVersion, int? startingPage, string layerId = null, LinkType linkType = LinkType.Instrument, string shareId = null);
    }
}
