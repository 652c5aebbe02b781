/*
 * Keys for reading a push payload's aps dictionary and its alert entry.
 */
namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class NotificationHelper
    {
        public const string ApsKey = "aps";
        public const string AlertKey = "alert";
    }
}
