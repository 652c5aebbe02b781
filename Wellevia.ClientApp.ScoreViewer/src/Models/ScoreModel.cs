using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using PageModel = KdaViewer.Models.PageModel;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// Represents additional data for a <see cref="LocalStoreItem"/> for the view.
    /// </summary>
    public class ScoreModel
    {
        /// <summary>
        /// The page list is stored as passed, not copied, so changes made through it by the caller
        /// show up in Pages.
        /// </summary>
        private readonly IList<PageModel> _pages;
        private readonly KdaStoreItem _item;
        private readonly ScoreSourceType _sourceType;
        private bool _isDownloaded;

        /// <summary>
        /// Page bytes and page annotations loaded for the score, waiting for the rendering thread.
        /// </summary>
        private readonly ConcurrentQueue<byte[]> _pageData = new ConcurrentQueue<byte[]>();
        private readonly ConcurrentQueue<PageAnnotationsModel> _annotationsData = new ConcurrentQueue<PageAnnotationsModel>();

        /// <summary>
        /// No argument is checked; null pages or item pass through to Pages and Item unchanged.
        /// </summary>
        public ScoreModel(IList<PageModel> pages, KdaStoreItem item, ScoreSourceType sourceType)
        {
            _pages = pages;
            _item = item;
            _sourceType = sourceType;
        }

        public IList<PageModel> Pages => _pages;

        public KdaStoreItem Item => _item;

        public ScoreSourceType SourceType => _sourceType;

        /// <summary>
        /// Number of the page whose image serves as the score's thumbnail: the first music page,
        /// else the first page.
        /// </summary>
        public int ThumbnailPageIndex => (_pages?.FirstOrDefault(p => p.IsMusicPage) ?? _pages?.FirstOrDefault())?.PageNumber ?? 0;

        public bool IsDownloaded
        {
            set => _isDownloaded = value;
        }

        /// <summary>
        /// The bytes of each page loaded so far, by page id.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte[]> _loadedPages = new ConcurrentDictionary<string, byte[]>();

        public void AddPageData(PageModel page, byte[] data)
        {
            _loadedPages[page.PageId ?? page.Id ?? page.PageNumber.ToString()] = data;
        }

        public bool TryGetPageData(PageModel page, out byte[] data)
        {
            return _loadedPages.TryGetValue(page.PageId ?? page.Id ?? page.PageNumber.ToString(), out data);
        }

        public bool TryDequeuePageData(out byte[] pageData) => _pageData.TryDequeue(out pageData);

        public bool TryDequeueAnnotationsData(out PageAnnotationsModel annotationsData) => _annotationsData.TryDequeue(out annotationsData);
    }
}
