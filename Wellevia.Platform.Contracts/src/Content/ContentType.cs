namespace Wellevia.Platform.Contracts.Content;

/// <summary>
/// Where an item made on the device comes from; items read from the server carry none.
/// </summary>
public enum ContentType
{
    Offline
}
