using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    public class InstrumentModel
    {
        public string Id { get; set; }

        public string InstrumentRef { get; set; }

        public string InstrumentVersionRef { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// A string, so values compare as text: "10" sorts before "2".
        /// </summary>
        public string SortOrder { get; set; }

        public IList<string> Icons { get; set; }

        public AssetModel CoverImage { get; set; }

        public IList<string> Uic { get; set; }

        /// <summary>
        /// Each movement points to its starting page through StartInstrumentPageRef.
        /// </summary>
        public IList<MovementModel> Movements { get; set; }

        public int PageCount { get; set; }

        public bool IsPreselected { get; set; }

        public bool IsPrintable { get; set; }

        /// <summary>
        /// Kept separate from IsPrintable, so the two flags may differ.
        /// </summary>
        public bool IsPageLevelPrintingAllowed { get; set; }

        public List<LayerInfoModel> AnnotationLayers { get; set; }

        /// <summary>
        /// What the user may do with the instrument: keep it on the device, read it by a
        /// subscription, or read it as a Plus score.
        /// </summary>
        public bool CanDownload { get; set; }

        public bool IsSubscribed { get; set; }

        public bool IsWelleviaPlus { get; set; }
    }
}
