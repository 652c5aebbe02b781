/*
 * Exposes score pages as a dictionary from string key to PageModel.
 */
using System.Collections.Generic;
using KdaViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IScorePageData {
		IDictionary<string, PageModel> Data { get; }
	}
}
