namespace Wellevia.Platform.Contracts;

/// <summary>
/// Client app settings output error code.
/// </summary>
public enum ClientAppSettingsOutputErrorCode
{
    /// <summary>
    /// No error.
    /// </summary>
    None = 0,

    /// <summary>
    /// No settings found with this client app Id.
    /// </summary>
    NoSettings = 1
}
