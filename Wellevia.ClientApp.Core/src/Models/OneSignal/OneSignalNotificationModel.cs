/*
 * Holds a notification's id, title, body text and link as plain settable string properties.
 */
namespace Wellevia.ClientApp.Core.Models.OneSignal
{
    public class OneSignalNotificationModel
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Body { get; set; }

        public string Link { get; set; }
    }
}
