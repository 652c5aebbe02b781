using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Link to an artist's page by the artist's id.
    /// </summary>
    public class ArtistNavLink : NavLink
    {
        public ArtistNavLink(string artistId) : base(artistId, LinkType.Artist)
        {
        }
    }
}
