/*
 * A print job's instrument version, layers, pages and state, plus a call that starts downloading
 * and returns a Dataflow source block of page fetch results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IPrintDatasource {
		string InstrumentVersionId { get; }
		IList<string> Layers { get; }
		IList<PageModel> Pages { get; }
		PrintDownloadState State { get; }
		Task<ISourceBlock<PrintPageFetchResult>> StartDownloading();
	}
}
