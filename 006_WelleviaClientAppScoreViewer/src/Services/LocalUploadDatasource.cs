using KdaViewer.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Newtonsoft.Json;
using System.Net.Http;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
	/// <summary>
	/// Keeps the PDF rasterize service it is given; Cleanup does nothing.
	/// </summary>
	public class LocalUploadDatasource : ILocalUploadDataSource
    {
		private readonly IPdfRasterizeService _pdfRasterizeService;

		public LocalUploadDatasource(IPdfRasterizeService pdfRasterizeService)
		{
			_pdfRasterizeService = pdfRasterizeService;
		}

		public void Cleanup()
		{
		}
    }
}
