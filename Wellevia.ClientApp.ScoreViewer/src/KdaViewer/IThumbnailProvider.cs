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

        /// <summary>
        /// The thumbnail already at hand for the page of the score (token and score id); null when
        /// it has not come yet.
        /// </summary>
        ThumbnailModel GetThumbnail(string pageId, Tuple<string, string> score, string imageUrl);

        /// <summary>
        /// Whether a thumbnail is still being fetched.
        /// </summary>
        bool IsLoading { get; }
    }
}
