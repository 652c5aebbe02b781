using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Core
{
    public class LinkParserTests
    {
        [Fact]
        public async Task WebAndAppLinksBecomeTheLinksOfTheirPages()
        {
            IUrlLinkParser parser = new UrlLinkParser();

            // Both "+" and "%20" must decode to a space, giving "bach cello suite".
            var search = Assert.IsType<SearchNavLink>(await parser.GetNavLinkAsync(UrlLinkParser.Schema + "search?query=bach+cello%20suite"));
            Assert.Equal("bach cello suite", search.SearchTerm);
            var edition = Assert.IsType<EditionNavLink>(await parser.GetNavLinkAsync(UrlLinkParser.Schema + "work?pid=12&eid=ED-3"));
            Assert.Equal(("12", "ED-3"), (edition.PublisherId, edition.EditionCatalogId));
            var annotation = Assert.IsType<AnnotationNavLink>(await parser.GetNavLinkAsync(UrlLinkParser.Schema + "annotation/d-16-20?editionRef=E9"));
            Assert.Equal("E9", annotation.EditionRef);
            Assert.Equal("T1", Assert.IsType<WelleviaNavLink>(await parser.GetNavLinkAsync(UrlLinkParser.Schema + "preview?tokenid=T1")).PreviewTokenId);

            Assert.Null(await parser.GetNavLinkAsync(UrlLinkParser.Schema + "unknown?ref=1"));
            Assert.Null(await parser.GetNavLinkAsync("not a link"));

            IUrlLinkParser appLinks = new ShareLinkParser();
            var preview = Assert.IsType<PreviewNavLink>(await appLinks.GetNavLinkAsync("wellevia://preview?tokenid=T1&cid=C2"));
            Assert.Equal(("T1", "C2"), (preview.PreviewTokenId, preview.CampaignRef));
            Assert.IsType<InstrumentNavLink>(await appLinks.GetNavLinkAsync("wellevia://instrument/I-5"));
            // For a link in type/reference form, the reference after the type is returned under
            // QueryKey.
            Assert.Equal("I-5", appLinks.GetParamsFromLink("wellevia://instrument/I-5")[UrlLinkParser.QueryKey]);
        }

        [Fact]
        public void ShareLinksCarryTheItemsReference()
        {
            IUrlLinkParser parser = new UrlLinkParser();

            // The last path segment of the app link, "P 7", becomes the ref value, encoded as
            // P%207; reading the link back decodes it to "P 7" again.
            var shared = parser.GetSaveShareLink("wellevia://playlist/P 7", LinkType.Playlist);
            Assert.Equal(UrlLinkParser.Schema + "playlist?ref=P%207", shared);
            Assert.Equal("P 7", parser.GetParamsFromLink(shared)[UrlLinkParser.QueryKey]);
            Assert.Equal(UrlLinkParser.Schema + "work?ref=42", parser.GetSaveShareLink("42", LinkType.Edition));
            // A search has no page of its own to share.
            Assert.Equal("42", parser.GetSaveShareLink("42", LinkType.Search));

            IUrlLinkParser appLinks = new ShareLinkParser();
            // ShareLinkParser turns the web share link back into an app link, with a slash before
            // the query string.
            Assert.Equal("wellevia://playlist/?ref=P%207", appLinks.GetSaveShareLink(shared, LinkType.Playlist));
        }
    }
}
