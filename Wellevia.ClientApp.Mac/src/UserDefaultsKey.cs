namespace Wellevia.ClientApp.Mac
{
    /// <summary>
    /// Keys of the app's settings in the user defaults: the base addresses of the service
    /// endpoints.
    /// </summary>
    public static class UserDefaultsKey
    {
        public const string ApiUrl = "ApiUrl";
        public const string IdentityServerUrl = "IdentityServerUrl";
        public const string PrintUrl = "PrintUrl";
        public const string OneSignalUrl = "OneSignalUrl";
    }
}
