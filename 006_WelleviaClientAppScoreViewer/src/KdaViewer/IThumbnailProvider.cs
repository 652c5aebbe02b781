using KdaViewer.Models;
using System;
using System.IO;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    /// <summary>
    /// Thumbnails arrive in two ways. One is a direct await that may yield null. The other is a
    /// request followed by the ThumbnailAvailable event.
    /// </summary>
    public interface IThumbnailProvider
    {
        event EventHandler BookmarksUpdated;
        event EventHandler<ThumbnailModel> ThumbnailAvailable;
        void RequestThumbnailDownloading(PageModel pageModel);
        /// <summary>
        /// Null means no thumbnail stream is available for the page.
        /// </summary>
        Task<Stream?> GetThumbnailForPage(PageModel pageModel);
    }
}
