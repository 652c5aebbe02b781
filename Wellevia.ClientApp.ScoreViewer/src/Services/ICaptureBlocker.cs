namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Keeps the window that shows the score from being captured (screenshots, recordings, screen
    /// sharing), or lets it be captured again; the platform does it for its windows.
    /// </summary>
    public interface ICaptureBlocker
    {
        void BlockCapture();

        void AllowCapture();
    }
}
