/*
 * Wraps the page source for the downloader: page metadata comes back as a list, and one page's
 * content is read fully into a byte array, with source type and item passed through as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using KdaViewer.Models;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class KdaPageLoader:IKdaPageLoader
    {
        private readonly IPagesource _pagesource;
        private readonly IMvxLog _log;

        public KdaPageLoader(IPagesource pagesource)
        {
            _pagesource = pagesource;
        }

        public async Task<List<PageModel>> DownloadPagesMetadata(KdaStoreItem item, ScoreSourceType sourceType)
        {
            var pages = await _pagesource.GetPagesAsync(sourceType, item);
            // A null result from the source stays null instead of becoming an empty list; the
            // remote download path checks for that.
            return pages?.ToList();
        }

        public async Task<byte[]> DownloadPage(KdaStoreItem item, string pageId, ScoreSourceType sourceType)
        {
            var content = await _pagesource.GetPageContentAsync(sourceType, item, pageId);
            // The page body is buffered whole in memory before it is returned.
            return await content.ReadAsByteArrayAsync();
        }
    }
}
