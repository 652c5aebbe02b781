using System.Linq;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Models
{
    internal class InstrumentLinkModel : LinkModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentLinkModel"/> class.
        /// </summary>
        /// <param name="part">Part.</param>
        /// <param name="editionModel">Edition model.</param>
        /// <param name="cover">Cover.</param>
        public InstrumentLinkModel(
            Wellevia.Platform.Contracts.Music.InstrumentModel part,
            Wellevia.Platform.Contracts.Music.EditionModel editionModel,
            string cover)
        {
            this.Part = part;
            this.Edition = editionModel;
            this.Cover = cover;
            // This reads part.InstrumentRef, so a null part throws NullReferenceException during
            // construction.
            this.InstrumentRef = part.InstrumentRef;
        }

        public bool IsPrintable
        {
            get
            {
                // This is recomputed on every read: both the part and its edition must allow
                // printing.
                return this.Part.IsPrintable && this.Edition.IsPrintable;
            }
        }

        /// <summary>
        /// This is copied once when the object is built and does not follow later changes to
        /// Part.InstrumentRef.
        /// </summary>
        public string InstrumentRef { get; }

        /// <summary>
        /// The link the part's print window opens with: the part, its pages and its edition.
        /// </summary>
        public PrintNavLink PrintLink => new PrintNavLink
        {
            EditionId = Edition?.Id,
            Title = Edition?.Title,
            Artist = Edition?.ArtistName,
            Cover = Cover,
            InstrumentId = Part.Id,
            InstrumentVersionId = Part.InstrumentVersionRef ?? Part.Id,
            InstrumentTitle = Part.Title,
            InstrumentPageCount = Part.PageCount,
            IsInstrumentPrintable = Part.IsPrintable,
            IsPageLevelPrintingAllowed = Part.IsPageLevelPrintingAllowed,
            IsEditionPrintable = Edition?.IsPrintable ?? false,
            Option = PrintWindowOption.Instrument
        };

        /// <summary>
        /// The library link of the part's edition; an edition without its own link gets one by id.
        /// </summary>
        public LinkModel EditionLink => Edition.Link ?? new LinkModel { LinkType = LinkType.Edition, ResourceRef = Edition.Id };

        /// <summary>
        /// Gets the part.
        /// </summary>
        protected internal Wellevia.Platform.Contracts.Music.InstrumentModel Part { get; }

        /// <summary>
        /// Gets the edition model.
        /// </summary>
        protected internal Wellevia.Platform.Contracts.Music.EditionModel Edition { get; }

        /// <summary>
        /// Gets the cover.
        /// </summary>
        protected internal string Cover { get; }
    }
}
