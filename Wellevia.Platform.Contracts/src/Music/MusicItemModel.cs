/*
 * Shared base for music entries, extended by EditionModel and LibraryItemModel. It adds title and
 * subtitle, edition text, artist and publisher links, genres and opus. It also holds
 * instrumentation text and icons, a double Score, and flags for multiple instruments and IP
 * restriction.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Music
{
    public class MusicItemModel : ItemModel
    {
        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Edition { get; set; }

        public ArtistLink Artist { get; set; }

        public PublisherLink Publisher { get; set; }

        public IList<string> Genre { get; set; }

        public string Opus { get; set; }

        public string Instrumentation { get; set; }

        public IList<string> InstrumentationIcons { get; set; }

        public bool HasMultiInstruments { get; set; }

        public double Score { get; set; }

        public bool IsIpRestricted { get; set; }
    }
}
