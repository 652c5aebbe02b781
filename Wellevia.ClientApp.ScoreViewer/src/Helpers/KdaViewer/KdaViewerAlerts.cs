using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Helpers.KdaViewer
{
    /// <summary>
    /// Alerts the score viewer shows when a bookmark or repeat marker could not be stored.
    /// </summary>
    public static class KdaViewerAlerts
    {
        public static Task ShowCreateBookMarkFailed(Exception exception) => Show("Bookmark could not be created", exception);

        public static Task ShowCreateRepeatFailed(Exception exception) => Show("Marker could not be changed", exception);

        private static Task Show(string title, Exception exception)
        {
            var page = Application.Current?.MainPage;
            return page == null
                ? Task.CompletedTask
                : Device.InvokeOnMainThreadAsync(() => page.DisplayAlert(title, exception.Message, "OK"));
        }
    }
}
