/*
 * A Refit REST contract for score page metadata: the instrument and user-upload lists ask for a
 * bearer Authorization header, while the preview list goes by a token id in the query string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using KdaViewer.Models;
using Refit;

namespace KdaViewer.Api
{
    public partial interface IInstrument
    {
        [Get("/v3/instrument/{instrumentRef}/pagesdata")]
        [Headers("Authorization: Bearer")]
        Task<IList<PageModel>> GetInstrumentPages(string instrumentRef);

        [Get("/v3/instrument/pagesdatapreview?tokenId={tokenId}")]
        Task<IList<PageModel>> GetPreviewPages(string tokenId);

        [Get("/v3/uploads/{id}/pages")]
        [Headers("Authorization: Bearer")]
        Task<IList<PageModel>> GetUserUploadedPages(string id);
    }
}
