using System;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	/// <summary>
	/// Score error handler interface
	/// </summary>
	public interface IScoreErrorHandler {
		/// <summary>
		/// Returns true when the error was handled.
		/// </summary>
		bool HandleError(Exception ex);
	}
}
