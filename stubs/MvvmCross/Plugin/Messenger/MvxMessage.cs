// Stand-in for MvvmCross (not served): base of the messages sent through the messenger.
namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage()
        {
        }

        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }
}
