using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models.StreamTokens;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Music;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IPreviewApi
    {
        /// <summary>
        /// Page metadata for the instrument, read with the bearer header.
        /// </summary>
        [Get("/v3/instrument/{instrumentRef}/pagesdata")]        
        [Headers("Authorization: Bearer")]
        Task<IList<InstrumentPageMetadataModel>> GetInstrumentPages(string instrumentRef);

        /// <summary>
        /// The query names are fixed in the template. The raw HttpContent comes back for the caller
        /// to read.
        /// </summary>
        [Get("/v3/instrument/pagepreview?pageId={pageId}&tokenid={tokenid}&pageQuality={pageQuality}")]
        [Headers("Authorization: Bearer")]
        Task<HttpContent> PreviewPage(string pageId, string tokenid, int pageQuality);

        /// <summary>
        /// A stream token of the instrument (or instrument version) for the signed-in user.
        /// </summary>
        [Post("/v3/instrument/{instrumentRef}/stream?isInstrumentVersion={isInstrumentVersion}")]
        [Headers("Authorization: Bearer")]
        Task<WelleviaStreamTokenModel> PostCreateWelleviaStreamAsync(string instrumentRef, bool isInstrumentVersion);

        /// <summary>
        /// The settings a preview or stream token opens its score with.
        /// </summary>
        [Post("/v3/previewtoken/{streamToken}")]
        [Headers("Authorization: Bearer")]
        Task<PreviewTokenSettingsModel> PostPreviewTokenAsync(string streamToken);
    }
}
