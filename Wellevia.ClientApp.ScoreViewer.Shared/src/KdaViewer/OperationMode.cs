namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    /// <summary>
    /// Whether the viewer reads a score from the server or from the device.
    /// </summary>
    public enum OperationMode
    {
        Online,
        Offline
    }
}
