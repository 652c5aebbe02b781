using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    public static class MessengerExtensions
    {
        /// <summary>
        /// Sends the message to its subscribers.
        /// </summary>
        public static void TriggerPublish<TMessage>(this IMvxMessenger messenger, TMessage message) where TMessage : MvxMessage
        {
            messenger.Publish(message);
        }
    }
}
