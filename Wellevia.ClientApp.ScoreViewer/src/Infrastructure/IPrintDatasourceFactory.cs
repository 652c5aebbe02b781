/*
 * Builds a print data source for one instrument from chosen layers, page numbers and scale mode.
 */
using System.Collections.Generic;
using Wellevia.Shared;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IPrintDatasourceFactory {
		IPrintDatasource Get(string instrumentId, IList<string> layers, IList<int> pageNumbers, PrintScaleMode scaleMode);
	}
}
