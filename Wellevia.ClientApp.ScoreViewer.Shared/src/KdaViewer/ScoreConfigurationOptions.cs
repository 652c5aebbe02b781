namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    /// <summary>
    /// How the viewer opens a score: online or offline, and whether its time is limited.
    /// </summary>
    public class ScoreConfigurationOptions
    {
        public OperationMode Mode { get; set; }

        public bool IsLimitedDuration { get; set; }
    }
}
