/*
 * MvvmCross messenger message that carries a store item and a message type from its sender to
 * subscribers. Both values are fixed in the constructor and read-only afterwards.
 */
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Messages
{
    public class OfflineChangedMessage : MvxMessage
    {
        public OfflineChangedMessage(object sender, KdaStoreItem item, MessageType messageType) : base(sender)
        {
            Item = item;
            MessageType = messageType;
        }

        public KdaStoreItem Item { get; private set; }
        public MessageType MessageType { get; private set; }
    }
}
