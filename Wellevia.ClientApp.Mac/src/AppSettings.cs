/// <summary>
/// Values required for startup
/// </summary>
static class AppSettings
{
    /// <summary>
    /// The unit is not fixed here. Check the consumer before changing it.
    /// </summary>
    public const int SyncInterval = 1;

    /// <summary>
    /// A placeholder that must be replaced before push registration can work.
    /// </summary>
    public const string OneSignalAppId = "YOUR-ONESIGNAL-APP-ID";
}
