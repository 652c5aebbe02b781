namespace Wellevia.Platform.Contracts.Content;

/// <summary>
/// How the user may reach an item made on the device; items read from the server carry none.
/// </summary>
public enum AccessTypes
{
    OfflineBackup
}
