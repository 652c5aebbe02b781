namespace Wellevia.ClientApp.Core.Models.Settings
{
    /// <summary>
    /// Give the visibility state of the related UI element.
    /// </summary>
    public enum UISettingValue
    {
        /// <summary>
        /// Message and Promo replace the element with a message or a promotion instead of only
        /// hiding it.
        /// </summary>
        Visible,
        Hidden,
        Message,
        Promo
    }
}
