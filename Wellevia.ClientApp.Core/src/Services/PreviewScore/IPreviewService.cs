using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    /// <summary>
    /// Contract for checking, preparing and opening scores reached through preview or navigation
    /// links.
    /// </summary>
    public interface IPreviewService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<ActionResult> SetPreviewData(PreviewNavLink link);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PreviewTokenSettingsModel> GetSettings(PreviewNavLink link);

        /// <summary>
        /// Checks whether an instrument can be opened from a preview link; isInstrumentVersion
        /// marks instrumentRef as an instrument version rather than an instrument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OpenInstrumentResult> CanPreviewInstrument(KdaSettings kdaSettings, PreviewNavLink previewLink, string instrumentRef, bool isInstrumentVersion);

        /// <summary>
        /// startingPage may be null, and shareId is passed along for shared links.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OpenInstrumentResult> CanOpenInstrument(string linkId, int? startingPage, string layerId, LinkType linkType, bool isInstrumentVersion, string shareId, KdaSettings settings);

        /// <summary>
        /// link is optional and defaults to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> PerformChecksAndPrepareScore(KdaSettings settings, NavLink link = null);

        /// <summary>
        /// Synchronous lookup over cached store items for the given instrumentRef; returns a single
        /// item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        KdaStoreItem LookUpForValidCachedKdaItem(System.Collections.Generic.IEnumerable<KdaStoreItem> items, string instrumentRef);

        /// <summary>
        /// Opens the instrument (or instrument version) through the stream token the server makes
        /// for it; null when there is no token, or none a link can be built from.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<OpenInstrumentResult> PrepareInstrumentAccess(string instrumentRef, bool isInstrumentVersion);

        /// <summary>
        /// The upload as a link to the score it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<InstrumentNavLink> PrepareInstrumentUploadAttemptAccessAsync(UploadNavLink link);
    }
}
