/*
 * Data class describing a composition, with its composer reference and name, extended title and
 * cover image. It also holds classification lists and edition references. All collections are
 * plain lists that start null, and no code here fills or checks them.
 */
using System;
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    public class CompositionModel
    {
        public string Id { set; get; }
        public AssetModel CoverImage { set; get; }
        public string ComposerArtistRef { set; get; }
        public string ComposerArtistName { set; get; }
        public TitleExModel Title { set; get; }
        /// <summary>
        /// Non-nullable, so it cannot be absent and reads as DateTime.MinValue when unset.
        /// </summary>
        public DateTime DateOfComposition { set; get; }
        /// <summary>
        /// Nullable, unlike DateOfComposition, so null stands for no value.
        /// </summary>
        public int? DateOfCompositionParts { set; get; }
        public List<string> Centuries { set; get; }
        public List<string> Eras { set; get; }
        public List<string> Styles { set; get; }
        public List<string> Genres { set; get; }
        public List<string> EditionRefs { set; get; }
        public string Instrumentation { set; get; }
        public List<string> InstrumentationIcons { set; get; }
    }
}
