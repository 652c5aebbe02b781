using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// A link to a score whose user layers travel with it (encapsulated); their owner and
    /// collaborators work on those layers.
    /// </summary>
    public class EncapsulatedUserLayersNavLink : InstrumentNavLink
    {
        public EncapsulatedUserLayersNavLink(string instrumentVersionRef, LinkType linkType = LinkType.Instrument)
            : base(instrumentVersionRef, linkType)
        {
        }
    }
}
