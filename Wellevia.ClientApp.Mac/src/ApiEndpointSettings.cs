/// <summary>
/// Holds the base addresses for the main API, identity server, print service, CMS, share
/// recognition service and OneSignal API. Only some end in a slash, so callers must join paths to
/// each one accordingly.
/// </summary>
static class ApiEndpointSettings
{
    public const string ApiUrl = "https://api.wellevia.example/";
    public const string IdentityServerUrl = "https://identity.wellevia.example/";

    public const string PrintApiUrl = "https://print.wellevia.example/";

    public const string CmsUrl = "https://cms.wellevia.example/api";
    public const string ShareRecognitionUrl = "https://ml.wellevia.example/api";

    public const string OneSignalApiUrl = "https://onesignal.com/api";
}
