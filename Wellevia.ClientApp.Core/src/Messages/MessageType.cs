/*
 * Message kinds: an item got cached, or its status changed.
 */
namespace Wellevia.ClientApp.Core.Messages
{
    public enum MessageType
    {
        ItemCached,
        ItemStatusChanged
    }
}
