/*
 * Hands out the score data source for a string key.
 */
namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IScoreDatasourceFactory {
		IScoreDatasource Get(string key);
	}
}
