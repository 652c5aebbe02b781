namespace KdaViewer.Models
{
    /// <summary>
    /// Where a page stands in the score data source's download: not started, being fetched,
    /// being written to the disk cache, ready, failed (retried by a later pass) or cancelled.
    /// </summary>
    public enum PageProcessStates
    {
        NotReady,
        Downloading,
        Prerendering,
        ReadyToRender,
        DownloadFailed,
        Cancel
    }
}
