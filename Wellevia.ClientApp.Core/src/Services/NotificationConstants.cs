/*
 * String keys for notification payload data: deep link, user reference, nested data dictionary,
 * and the id, title and body fields.
 */
namespace Wellevia.ClientApp.Core.Services
{
    public static class NotificationConstants
    {
        public const string DeepLinkKey = "link";
        public const string UserRefKey = "userRef";
        public const string OneSignalDataDictKey = "os_data";

        public const string Id = "i";
        public const string Title = "title";
        public const string Body = "body";

    }
}
