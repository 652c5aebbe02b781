/*
 * Turns a locally uploaded document into page models and page content through the PDF rasterize
 * service: the page count and one rendered stream per page give each model its size, and single
 * pages are handed out as HTTP content like remote pages.
 */
using KdaViewer.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
	public class LocalUploadDatasource : ILocalUploadDataSource
    {
		private readonly IPdfRasterizeService _pdfRasterizeService;

		public LocalUploadDatasource(IPdfRasterizeService pdfRasterizeService)
		{
			_pdfRasterizeService = pdfRasterizeService;
		}

		/// <summary>
		/// One page model per page of the local document, sized from the rasterized page.
		/// </summary>
		public async Task<IList<PageModel>> GetLocalParsedPages(string id)
		{
			var pages = new List<PageModel>();
			var count = await _pdfRasterizeService.GetPageCount(id).ConfigureAwait(false);
			// Pages are numbered from 1; a count of 0 or less yields an empty list.
			for (var pageNumber = 1; pageNumber <= count; pageNumber++)
			{
				var page = new PageModel
				{
					Id = id,
					PageId = $"{id}_{pageNumber}",
					PageNumber = pageNumber,
					Source = ScoreSourceType.LocalUpload,
					IsMusicPage = true
				};
				using (var stream = await _pdfRasterizeService.GetDocumentPageStream(id, pageNumber).ConfigureAwait(false))
				using (var codec = stream == null ? null : SKCodec.Create(stream))
				{
					// Only the image header is read for the size; a missing stream or unreadable
					// image leaves width and height at their defaults.
					if (codec != null)
					{
						page.Width = page.BitmapWidth = codec.Info.Width;
						page.Height = page.BitmapHeight = codec.Info.Height;
					}
				}
				pages.Add(page);
			}
			return pages;
		}

		/// <summary>
		/// The rasterized image of one page of the local document.
		/// </summary>
		public async Task<HttpContent> LocalParsedPage(string instrumentId, string pageNumber)
		{
			// A page number that is not an integer makes int.Parse throw; the stream is handed to
			// StreamContent, which disposes it with the content.
			var stream = await _pdfRasterizeService.GetDocumentPageStream(instrumentId, int.Parse(pageNumber)).ConfigureAwait(false);
			return stream == null ? null : new StreamContent(stream);
		}

		public void Cleanup()
		{
			_pdfRasterizeService.Cleanup();
		}
    }
}
