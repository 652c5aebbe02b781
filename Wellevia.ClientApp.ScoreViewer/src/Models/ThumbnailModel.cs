using KdaViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// Model which represents thumbnail with it's image data and associated page
    /// </summary>
    public class ThumbnailModel
    {
        private readonly PageModel _pageModel;
        private readonly byte[] _thumbnailData;

        public ThumbnailModel(PageModel pageModel, byte[] thumbnailData)
        {
            _pageModel = pageModel;
            // The byte array is stored by reference, so later changes to it by the caller are
            // visible here.
            _thumbnailData = thumbnailData;
        }

        /// <summary>
        /// These get-only properties are separate from the fields set in the constructor and are
        /// never assigned from them.
        /// </summary>
        public PageModel PageModel { get => _pageModel; }

        public byte[] ThumbnailData { get => _thumbnailData; }
    }
}
