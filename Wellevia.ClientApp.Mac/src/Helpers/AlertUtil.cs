using System;
using AppKit;
using Wellevia.ClientApp.ScoreViewer.Models.Print;

namespace Wellevia.ClientApp.Mac.Helpers
{
    /// <summary>
    /// Alerts shown over a window.
    /// </summary>
    public static class AlertUtil
    {
        /// <summary>
        /// Shows the message with an OK button over the window.
        /// </summary>
        public static void Alert(this NSWindow window, string message)
        {
            new NSAlert { MessageText = message ?? string.Empty }.RunSheetModal(window);
        }

        /// <summary>
        /// Tells that the print of the parts is being prepared (progress such as "2/5"); the
        /// answer, whether the user cancelled it, is handed back.
        /// </summary>
        public static void ShowPrintInitializationAlert(NSWindow window, string progress, Action<CancelInitializationModel> answered)
        {
            var alert = new NSAlert { MessageText = $"Preparing the print {progress}" };
            alert.AddButton("OK");
            alert.AddButton("Cancel");
            var response = alert.RunSheetModal(window);
            answered?.Invoke(new CancelInitializationModel { IsCancelled = response != NSAlert.FirstButtonReturn });
        }
    }
}
