using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels;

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

        public UrlLinkParser()
        {
        }

        static UrlLinkParser()
        {
        }
    }
}
