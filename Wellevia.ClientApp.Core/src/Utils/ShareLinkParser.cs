/*
 * Turns app and web links into navigation objects and builds shareable app links. The first path
 * segment of a link names its page, and two static tables keyed by page (case-insensitively) drive
 * the work: _parsers reads the link's parameters, and _pages turns those parameters into the
 * matching NavLink subtype. GetNavLinkAsync chains PageOfLink, GetParamsFromLink and the _pages
 * builder. GetSaveShareLink goes the other way: it picks a page key from _shareKeys, pulls out the
 * reference id and joins HostName with GetSharePath. Both tables are filled once in the static
 * constructor and are only read after that in this class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;
using Xamarin.Essentials;
using Keys = Wellevia.ClientApp.Core.Utils.Constants.ShareLinkParserKeys;

namespace Wellevia.ClientApp.Core.Utils
{
    public class ShareLinkParser : IUrlLinkParser
    {
        /// <summary>
        /// Maps a page key to a builder that turns query parameters into a NavLink.
        /// </summary>
        static Dictionary<string, Func<IDictionary<string, string>, NavLink>> _pages;
        /// <summary>
        /// Maps a page to the function that reads its parameters from a Uri; the name each function
        /// passes to ParseLink is the name the _pages builders must look up.
        /// </summary>
        static IDictionary<string, Func<Uri, IDictionary<string, string>>> _parsers;

        /// <summary>
        /// Page key of each link type that can be shared as an app link.
        /// </summary>
        static readonly IDictionary<LinkType, string> _shareKeys = new Dictionary<LinkType, string>
        {
            [LinkType.Edition] = Keys.EditionKey,
            [LinkType.Playlist] = Keys.PlaylistKey,
            [LinkType.WorkTitle] = Keys.WorktitleKey,
            [LinkType.Artist] = Keys.ArtistKey,
            [LinkType.Publisher] = Keys.PublisherKey,
            [LinkType.Instrument] = Keys.InstrumentKey,
            [LinkType.Annotation] = Keys.AnnotationKey,
            [LinkType.Uploads] = Keys.UploadsKey,
        };

        /// <summary>
        /// Both tables must list the same pages. A page with a parser but no builder makes
        /// GetNavLinkAsync return null. A page with a builder but no parser is still parsed, with
        /// QueryKey naming.
        /// </summary>
        static ShareLinkParser()
        {
            // The keys end in '/', the pages of a parsed link do not.
            Func<Uri, IDictionary<string, string>> byRef = uri => UrlLinkParser.ParseLink(uri, Keys.QueryKey);
            Func<Uri, IDictionary<string, string>> byQuery = uri => UrlLinkParser.ParseLink(uri, Keys.QuerySearchKey);
            _parsers = new Dictionary<string, Func<Uri, IDictionary<string, string>>>(StringComparer.OrdinalIgnoreCase)
            {
                [PageOf(Keys.AnnotationKey)] = byRef,
                [PageOf(Keys.InstrumentKey)] = byRef,
                [PageOf(Keys.EditionKey)] = byRef,
                [PageOf(Keys.EditionNewKey)] = byRef,
                [PageOf(Keys.PlaylistKey)] = byRef,
                [PageOf(Keys.WorktitleKey)] = byRef,
                [PageOf(Keys.MusicianKey)] = byRef,
                [PageOf(Keys.ArtistKey)] = byRef,
                [PageOf(Keys.PublisherKey)] = byRef,
                [PageOf(Keys.UploadsKey)] = byRef,
                [Keys.SearchKey] = byQuery,
                [Keys.SearchAllKey] = byQuery,
                [Keys.PreviewKey] = uri => UrlLinkParser.ParseLink(uri, Keys.PreviewTokenIdKey),
                [Keys.SubscriptionKey] = byRef,
                [Keys.MyLibraryTabKey] = byRef,
            };

            // Shared by the EditionKey and EditionNewKey pages. A link with a PublisherId
            // parameter becomes an EditionNavLink carrying the publisher and catalog ids; without
            // it, only the reference is kept.
            Func<IDictionary<string, string>, NavLink> edition = p => p.ContainsKey(Keys.PublisherId)
                ? new EditionNavLink(Value(p, Keys.PublisherId), Value(p, Keys.EditionCatalogId), Value(p, Keys.QueryKey), LinkType.Edition)
                : new NavLink(Value(p, Keys.QueryKey), LinkType.Edition);
            // Each builder reads its values under the name its page's parser used: QueryKey for
            // reference pages, QuerySearchKey for search and PreviewTokenIdKey for preview.
            // Changing one side alone means the value is not found. MusicianKey links open as
            // Artist; the subscription and library builders ignore their parameters.
            _pages = new Dictionary<string, Func<IDictionary<string, string>, NavLink>>(StringComparer.OrdinalIgnoreCase)
            {
                [PageOf(Keys.AnnotationKey)] = p => new AnnotationNavLink(Value(p, Keys.QueryKey), LinkType.Annotation),
                [PageOf(Keys.InstrumentKey)] = p => new InstrumentNavLink(Value(p, Keys.QueryKey), LinkType.Instrument),
                [PageOf(Keys.EditionKey)] = edition,
                [PageOf(Keys.EditionNewKey)] = edition,
                [PageOf(Keys.PlaylistKey)] = p => new NavLink(Value(p, Keys.QueryKey), LinkType.Playlist),
                [PageOf(Keys.WorktitleKey)] = p => new NavLink(Value(p, Keys.QueryKey), LinkType.WorkTitle),
                [PageOf(Keys.MusicianKey)] = p => new NavLink(Value(p, Keys.QueryKey), LinkType.Artist),
                [PageOf(Keys.ArtistKey)] = p => new NavLink(Value(p, Keys.QueryKey), LinkType.Artist),
                [PageOf(Keys.PublisherKey)] = p => new NavLink(Value(p, Keys.QueryKey), LinkType.Publisher),
                [PageOf(Keys.UploadsKey)] = p => new NavLink(Value(p, Keys.QueryKey), LinkType.Uploads),
                [Keys.SearchKey] = p => new SearchNavLink(Value(p, Keys.QuerySearchKey), LinkType.Search),
                [Keys.SearchAllKey] = p => new SearchNavLink(Value(p, Keys.QuerySearchKey), LinkType.Search),
                [Keys.PreviewKey] = p => new PreviewNavLink(Value(p, Keys.PreviewTokenIdKey), Value(p, Keys.CompaignIdKey)) { LinkType = LinkType.Preview },
                [Keys.SubscriptionKey] = p => new SubscriptionNavLink { LinkType = LinkType.Subscription },
                [Keys.MyLibraryTabKey] = p => new MyLibraryNavLink { LinkType = LinkType.User },
            };
        }

        /// <summary>
        /// Turns a link to a shareable item (an app link, a web link or a bare reference) into its
        /// app link; a link type that has no page, or an absolute link without a reference, gives
        /// the url back unchanged.
        /// </summary>
        public string GetSaveShareLink(string url, LinkType linkType)
        {
            // A blank url, or a LinkType missing from _shareKeys such as Search or Preview, comes
            // back as given.
            if (string.IsNullOrWhiteSpace(url) || !_shareKeys.TryGetValue(linkType, out var key))
            {
                return url;
            }

            // The share key's parser is used whatever page the link itself names, so a link to
            // another page is read as if it pointed at this one.
            var parameters = GetParamsFromLink(url, PageOf(key));
            // Null parameters mean url is not absolute, so the whole url is taken as a bare id.
            // For example, "abc" with Playlist gives HostName + PlaylistKey + "?" + QueryKey +
            // "=abc".
            var id = parameters != null ? Value(parameters, Keys.QueryKey) : url;
            // A fresh path is built from the id alone, so any other query values of the incoming
            // link are dropped.
            return id == null ? url : Keys.HostName + GetSharePath(key, id);
        }

        /// <summary>
        /// The result is computed synchronously and wrapped in a completed task. It is null when
        /// url is not absolute, has no path segment or names no page in _pages.
        /// </summary>
        public Task<NavLink> GetNavLinkAsync(string url)
        {
            var page = PageOfLink(url);
            var parameters = page != null ? GetParamsFromLink(url, page) : null;
            if (parameters == null || !_pages.TryGetValue(page, out var createLink))
            {
                return Task.FromResult<NavLink>(null);
            }

            return Task.FromResult(createLink(parameters));
        }

        /// <summary>
        /// Query values of the link, and the path segment after the page under the name that the
        /// page's parser gives it; key picks the page, else the link's own page is used. Null when
        /// url is not an absolute link.
        /// </summary>
        public IDictionary<string, string> GetParamsFromLink(string url, string key = null)
        {
            // A relative or malformed url gives null, which both public callers treat as "no
            // parameters".
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return null;
            }

            // A given key is trimmed of its '/' so it matches the page names in the tables;
            // without one, the link's first path segment is used.
            var page = key != null ? PageOf(key) : PageOfLink(url);
            // An unknown or missing page still parses, falling back to QueryKey naming.
            return page != null && _parsers.TryGetValue(page, out var parse) ? parse(uri) : UrlLinkParser.ParseLink(uri, Keys.QueryKey);
        }

        public string GetSharePath(string key, string id)
        {
            // A null id becomes an empty value. Escaping keeps characters such as '&' or '?' from
            // splitting the query; for example, id "a b" gives key + "?" + QueryKey + "=a%20b".
            return $"{key}?{Keys.QueryKey}={Uri.EscapeDataString(id ?? string.Empty)}";
        }

        static string PageOf(string key)
        {
            // TrimEnd removes every trailing '/', so "x//" and "x/" both give "x".
            return key.TrimEnd('/');
        }

        static string PageOfLink(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return null;
            }

            // A link with no path segments has no page, and gives null.
            var segments = UrlLinkParser.SegmentsOf(uri);
            return segments.Length > 0 ? segments[0] : null;
        }

        static string Value(IDictionary<string, string> parameters, string key)
        {
            return UrlLinkParser.ValueOf(parameters, key);
        }
    }
}
