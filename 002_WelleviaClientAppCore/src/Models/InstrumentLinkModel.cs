using System.Linq;
using Wellevia.ClientApp.Core.Helpers;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;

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
            // This reads part.Ref.Id, so a null part or a null Ref throws NullReferenceException
            // during construction.
            this.InstrumentRef = part.Ref.Id;
        }

        public bool IsPrintable
        {
            get
            {
                // This is recomputed on every read. First() throws InvalidOperationException when
                // Part.Ensembles is empty, and only the first ensemble is used.
                return LibraryGroupNameHelper.IsPrintable(
                    this.Part.Ensembles.First(),
                    this.Edition.Labels.PublicationType);
            }
        }

        /// <summary>
        /// This is copied once when the object is built and does not follow later changes to
        /// Part.Ref.
        /// </summary>
        public string InstrumentRef { get; }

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
