using System;

namespace Wellevia.ClientApp.ScoreViewer.Models.Print
{
    /// <summary>
    /// What the print of one part renders from (its PDF and the high-quality copy) and how it
    /// ends: the preparation may be cancelled, and the shown progress is hidden once it is done.
    /// </summary>
    public class RendererHelper
    {
        private readonly EventHandler _hideLiveActivity;

        public RendererHelper(string pdfFilePath, string hqFilePath, EventHandler hideLiveActivity, CancelInitializationModel cancelInitialization)
        {
            PdfFilePath = pdfFilePath;
            HqFilePath = hqFilePath;
            _hideLiveActivity = hideLiveActivity;
            CancelInitialization = cancelInitialization;
        }

        public string PdfFilePath { get; }

        public string HqFilePath { get; }

        public CancelInitializationModel CancelInitialization { get; }

        public bool IsCancelled => CancelInitialization?.IsCancelled == true;

        /// <summary>
        /// Hides the progress of the print once it has run.
        /// </summary>
        public void HideLiveActivity()
        {
            _hideLiveActivity?.Invoke(this, EventArgs.Empty);
        }
    }
}
