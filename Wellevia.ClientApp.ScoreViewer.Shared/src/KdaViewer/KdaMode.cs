namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    /// <summary>
    /// How the viewer lets the user work on a score: with the user's own annotations, as a
    /// preview, on layers encapsulated with a shared score, or on an upload held on the device.
    /// </summary>
    public enum KdaMode
    {
        UserAnnotations,
        Preview,
        EncapsulateUserLayers,
        LocalUploadedInstrument
    }
}
