using Wellevia.ClientApp.ScoreViewer.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// The print under way, for the parts of the app that take part in it.
    /// </summary>
    public static class PrintingParameters
    {
        public static PrintViewModel ViewModel { get; set; }
    }
}
