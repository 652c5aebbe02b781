namespace Wellevia.ClientApp.Core.Resources
{
    /// <summary>
    /// Names of results kept on the device.
    /// </summary>
    public static class ResultsLocalization
    {
        /// <summary>
        /// The score item that stands for the offline music as a whole.
        /// </summary>
        public const string OfflineMusicStoreItem = "OfflineMusic";
    }
}
