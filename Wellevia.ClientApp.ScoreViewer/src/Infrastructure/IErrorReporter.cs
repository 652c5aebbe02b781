/*
 * A contract to report exceptions by message and low disk storage, with a full-disk event.
 */
using System;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	/// <summary>
	/// Error reporter interface
	/// </summary>
	public interface IErrorReporter {
		event EventHandler DiskStorageFull;
		void ReportLowDiskStorageError();
		void ReportException(string message);
	}
}
