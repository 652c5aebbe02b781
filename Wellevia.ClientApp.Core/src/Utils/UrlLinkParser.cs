using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Utils
{
    public class UrlLinkParser : IUrlLinkParser
    {
        /// <summary>
        /// Public so other code can build or read links with the same query key.
        /// </summary>
        public const string QueryKey = "ref";

        public const string SearchAllKey = "searchAll";

        public const string SearchKey = "search";

        public const string EditionKey = "work";

        public const string PlaylistKey = "playlist";

        public const string WorktitleKey = "worktitle";
        
        public const string MusicianKey = "musician";

        public const string ArtistKey = "artist";

        public const string PublisherKey = "publisher";

        public const string InstrumentKey = "instrument";

        public const string AnnotationKey = "annotation";

        public const string QuerySearchKey = "query";

        public const string UploadKey = "upload";

        /// <summary>
        /// Page of a share's own link: opening it accepts the share.
        /// </summary>
        public const string SharedKey = "share";

        /// <summary>
        /// Base address of the service's web links; it ends with "/".
        /// </summary>
        public const string Schema = "https://www.musicscores.example/";

        /// <summary>
        /// Private keys are read from incoming links but are not exposed to callers.
        /// </summary>
        private const string EditionRef = "editionRef";

        private const string PublisherId = "pid";

        private const string EditionCatalogId = "eid";

        private const string SubscriptionKey = "subscription";

        private const string PreviewKey = "preview";

        private const string PreviewTokenIdKey = "tokenid";

        private const string MyLibraryTabKey = "my-library";

        /// <summary>
        /// Static table, shared by all instances, mapping a page key to a function that builds a
        /// NavLink from the parsed key-value map.
        /// </summary>
        private static IDictionary<string, Func<IDictionary<string, string>, NavLink>> _pages;

        /// <summary>
        /// Static, so one table of link parsers is shared by every instance; each turns a Uri into
        /// a key-value map.
        /// </summary>
        private static IDictionary<string, Func<Uri, IDictionary<string, string>>> _parsers;

        /// <summary>
        /// Page key of each link type that can be shared; other types have no web page.
        /// </summary>
        private static readonly IDictionary<LinkType, string> _shareKeys = new Dictionary<LinkType, string>
        {
            [LinkType.Edition] = EditionKey,
            [LinkType.Playlist] = PlaylistKey,
            [LinkType.WorkTitle] = WorktitleKey,
            [LinkType.Artist] = ArtistKey,
            [LinkType.Publisher] = PublisherKey,
            [LinkType.Instrument] = InstrumentKey,
            [LinkType.Annotation] = AnnotationKey,
            [LinkType.Uploads] = UploadKey,
            [LinkType.SharedMusic] = SharedKey,
        };

        public UrlLinkParser()
        {
        }

        static UrlLinkParser()
        {
            // Each parser names the value that a path segment after the page key stands for, so
            // "playlist/7" reads like "playlist?ref=7".
            Func<Uri, IDictionary<string, string>> byRef = uri => ParseLink(uri, QueryKey);
            Func<Uri, IDictionary<string, string>> byQuery = uri => ParseLink(uri, QuerySearchKey);
            _parsers = new Dictionary<string, Func<Uri, IDictionary<string, string>>>(StringComparer.OrdinalIgnoreCase)
            {
                [EditionKey] = byRef,
                [PlaylistKey] = byRef,
                [WorktitleKey] = byRef,
                [MusicianKey] = byRef,
                [ArtistKey] = byRef,
                [PublisherKey] = byRef,
                [InstrumentKey] = byRef,
                [AnnotationKey] = byRef,
                [UploadKey] = byRef,
                [SharedKey] = byRef,
                [SearchKey] = byQuery,
                [SearchAllKey] = byQuery,
                [PreviewKey] = uri => ParseLink(uri, PreviewTokenIdKey),
                [SubscriptionKey] = byRef,
                [MyLibraryTabKey] = byRef,
            };

            _pages = new Dictionary<string, Func<IDictionary<string, string>, NavLink>>(StringComparer.OrdinalIgnoreCase)
            {
                // A work is named either by its reference or by publisher and catalogue ids.
                [EditionKey] = p => p.ContainsKey(PublisherId)
                    ? new EditionNavLink(ValueOf(p, PublisherId), ValueOf(p, EditionCatalogId), ValueOf(p, QueryKey), LinkType.Edition)
                    : new NavLink(ValueOf(p, QueryKey), LinkType.Edition),
                [PlaylistKey] = p => new NavLink(ValueOf(p, QueryKey), LinkType.Playlist),
                [WorktitleKey] = p => new NavLink(ValueOf(p, QueryKey), LinkType.WorkTitle),
                [MusicianKey] = p => new NavLink(ValueOf(p, QueryKey), LinkType.Artist),
                [ArtistKey] = p => new NavLink(ValueOf(p, QueryKey), LinkType.Artist),
                [PublisherKey] = p => new NavLink(ValueOf(p, QueryKey), LinkType.Publisher),
                [InstrumentKey] = p => new InstrumentNavLink(ValueOf(p, QueryKey), LinkType.Instrument),
                [AnnotationKey] = p => new AnnotationNavLink(ValueOf(p, QueryKey), LinkType.Annotation) { EditionRef = ValueOf(p, EditionRef) },
                [UploadKey] = p => new NavLink(ValueOf(p, QueryKey), LinkType.Uploads),
                [SharedKey] = p => new NavLink(ValueOf(p, QueryKey), LinkType.SharedMusic),
                [SearchKey] = p => new SearchNavLink(ValueOf(p, QuerySearchKey), LinkType.Search),
                [SearchAllKey] = p => new SearchNavLink(ValueOf(p, QuerySearchKey), LinkType.Search),
                [PreviewKey] = p => new WelleviaNavLink(ValueOf(p, PreviewTokenIdKey)) { LinkType = LinkType.Preview },
                [SubscriptionKey] = p => new SubscriptionNavLink { LinkType = LinkType.Subscription },
                [MyLibraryTabKey] = p => new MyLibraryNavLink { LinkType = LinkType.User },
            };
        }

        /// <summary>
        /// Turns a link to a shareable item (a web link, an app link or a bare reference) into the
        /// web link of its page; a link type without a page gives the url back unchanged.
        /// </summary>
        public string GetSaveShareLink(string url, LinkType linkType)
        {
            if (string.IsNullOrWhiteSpace(url) || !_shareKeys.TryGetValue(linkType, out var key))
            {
                return url;
            }

            // An absolute link without a reference is given back as it is.
            var parameters = GetParamsFromLink(url, key);
            var id = parameters != null ? ValueOf(parameters, QueryKey) : url;
            return id == null ? url : Schema + GetSharePath(key, id);
        }

        public Task<NavLink> GetNavLinkAsync(string url)
        {
            var page = PageOf(url);
            var parameters = page != null ? GetParamsFromLink(url, page) : null;
            if (parameters == null || !_pages.TryGetValue(page, out var createLink))
            {
                return Task.FromResult<NavLink>(null);
            }

            return Task.FromResult(createLink(parameters));
        }

        /// <summary>
        /// Reads the query values of the link, and the path segment after the page key under the
        /// name that page gives it. key picks the page's parser; without it the link's own page is
        /// used. Null when url is not an absolute link.
        /// </summary>
        public IDictionary<string, string> GetParamsFromLink(string url, string key = null)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return null;
            }

            var page = key ?? PageOf(url);
            return page != null && _parsers.TryGetValue(page, out var parse) ? parse(uri) : ParseLink(uri, QueryKey);
        }

        public string GetSharePath(string key, string id)
        {
            return $"{key}?{QueryKey}={Uri.EscapeDataString(id ?? string.Empty)}";
        }

        /// <summary>
        /// The segments of a link after its scheme: for web links the path, for app links
        /// ("scheme://page/id") the host and then the path.
        /// </summary>
        internal static string[] SegmentsOf(Uri uri)
        {
            var path = uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp
                ? uri.AbsolutePath
                : uri.Host + uri.AbsolutePath;
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Query values by name (unescaped, the first of repeated names wins), plus the segment after
        /// the page key under pathKey when the query does not give that value.
        /// </summary>
        internal static IDictionary<string, string> ParseLink(Uri uri, string pathKey)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                var name = Uri.UnescapeDataString(parts[0]);
                if (!result.ContainsKey(name))
                {
                    result[name] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
                }
            }

            var segments = SegmentsOf(uri);
            if (segments.Length > 1 && !result.ContainsKey(pathKey))
            {
                result[pathKey] = Uri.UnescapeDataString(segments[1]);
            }

            return result;
        }

        internal static string ValueOf(IDictionary<string, string> parameters, string key)
        {
            return parameters.TryGetValue(key, out var value) ? value : null;
        }

        private static string PageOf(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return null;
            }

            var segments = SegmentsOf(uri);
            return segments.Length > 0 ? segments[0] : null;
        }
    }
}
