/*
 * Data class for one composition entry in a listing. It combines a link, a cover asset and artist
 * and publisher links with text and list fields for display. It has no logic, so every reference
 * property and collection starts null until assigned.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Music
{
    public class CompositionItemModel
    {
        public string CompositionRef { set; get; }
        public string Id { set; get; }
        public AssetModel Cover { set; get; }
        public LinkModel Link { set; get; }
        public string Title { set; get; }
        public string SubTitle { set; get; }
        public ArtistLink Artist { set; get; }
        public PublisherLink Publisher { set; get; }
        public IList<string> Genre { set; get; }
        public string Opus { set; get; }
        public string Instrumentation { set; get; }
        public IList<string> InstrumentationIcons { set; get; }
        /// <summary>
        /// Defaults to false when not assigned.
        /// </summary>
        public bool IsIpRestricted { get; set; }
        /// <summary>
        /// Typed as a concrete List, while Genre and InstrumentationIcons are IList.
        /// </summary>
        public List<string> PublicationTypes { set; get; }
    }
}
