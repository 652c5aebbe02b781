using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.Messages
{
    /// <summary>
    /// Sent through the messenger when the print page list starts and stops loading its pages.
    /// </summary>
    public class PageStartLoadingMessage : MvxMessage
    {
        public PageStartLoadingMessage(object sender, bool isLoading) : base(sender)
        {
            IsLoading = isLoading;
        }

        public bool IsLoading { get; private set; }
    }
}
