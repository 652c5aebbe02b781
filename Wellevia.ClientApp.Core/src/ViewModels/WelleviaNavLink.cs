using Wellevia.ClientApp.Core.Models.StreamTokens;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// A link that opens a score with a token: a preview token, or the stream token the server made
    /// for the score.
    /// </summary>
    public class WelleviaNavLink : PreviewNavLink
    {
        public WelleviaNavLink(string previewTokenId) : base(previewTokenId)
        {
        }

        /// <summary>
        /// The link names an instrument version rather than an instrument.
        /// </summary>
        public bool IsInstrumentVersionRef { get; set; }

        public bool IsPublicInstrument { get; set; }

        /// <summary>
        /// The link to the score a stream token was made for, opened with that token; null for no
        /// token, or a token that names no score. A score the user may not open opens as a preview.
        /// </summary>
        public static PreviewNavLink FromWelleviaInstrumentToken(WelleviaStreamTokenModel token)
        {
            if (string.IsNullOrEmpty(token?.StreamToken) || string.IsNullOrEmpty(token.InstrumentRef))
            {
                return null;
            }

            return new WelleviaNavLink(token.StreamToken)
            {
                Id = token.InstrumentRef,
                LinkType = token.IsInstrumentVersion ? LinkType.InstrumentVersion : LinkType.Instrument,
                IsInstrumentVersionRef = token.IsInstrumentVersion,
                InstrumentRef = token.IsInstrumentVersion ? null : token.InstrumentRef,
                InstrumentVersionRef = token.IsInstrumentVersion ? token.InstrumentRef : null,
                Title = token.Title,
                ArtistName = token.ArtistName,
                IsUnavailable = token.IsUnavailable,
                Mode = token.IsUnavailable ? KdaMode.Preview : KdaMode.UserAnnotations
            };
        }
    }
}
