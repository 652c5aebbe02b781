namespace Wellevia.ClientApp.Mac.Constants
{
    /// <summary>
    /// Names of the icons shown in notification popups, as passed to NSImage.ImageNamed.
    /// </summary>
    public static class NotificationIcon
    {
        public const string TickIcon = "notify_tick_icon.png";
        public const string HeartIcon = "notify_heart_icon.png";
    }
}
