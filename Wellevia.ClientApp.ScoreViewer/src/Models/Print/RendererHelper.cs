using System;

namespace Wellevia.ClientApp.ScoreViewer.Models.Print
{
    /// <summary>
    /// How the print of one part ends: the preparation may be cancelled, and the shown progress
    /// is hidden once it is done.
    /// </summary>
    public class RendererHelper
    {
        private readonly EventHandler _hideLiveActivity;

        public RendererHelper(string pdfFilePath, string hqFilePath, EventHandler hideLiveActivity, CancelInitializationModel cancelInitialization)
        {
            _hideLiveActivity = hideLiveActivity;
            CancelInitialization = cancelInitialization;
        }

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
