/// <summary>
/// Holds the base addresses of the remote services the app calls, as compile-time constants, and a
/// second class for app-wide values such as the sync interval and push app id.
/// </summary>
internal static class ApiEndpointSettings
{
    public const string ApiUrl = "https://api.scoreapp.example/";
    public const string IdentityServerUrl = "https://identity.scoreapp.example/";
    public const string PrintApiUrl = "https://print.scoreapp.example/";
    public const string CmsUrl = "https://cms.scoreapp.example/api";
    public const string ShareRecognitionUrl = "https://ml.scoreapp.example/api";
    public const string OneSignalApiUrl = "https://onesignal.com/api";
}

internal static class AppSettings
{
    public const int SyncInterval = 1;
    public const string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";
}
