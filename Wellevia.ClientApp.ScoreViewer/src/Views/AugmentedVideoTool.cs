namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The video played along the score, and its control bar.
    /// </summary>
    public class AugmentedVideoTool
    {
        public bool IsOpen { get; private set; }

        public bool IsControlBarCollapsed { get; set; } = true;

        public void Open()
        {
            IsOpen = true;
            IsControlBarCollapsed = false;
        }

        public void Stop()
        {
            IsOpen = false;
        }
    }
}
