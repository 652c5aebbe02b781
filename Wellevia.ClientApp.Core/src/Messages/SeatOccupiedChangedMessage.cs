using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.Messages
{
    /// <summary>
    /// Sent when this device gets or loses its seat in the institution's seat group.
    /// </summary>
    public class SeatOccupiedChangedMessage : MvxMessage
    {
        public SeatOccupiedChangedMessage(object sender, bool isSeatOccupied) : base(sender)
        {
            IsSeatOccupied = isSeatOccupied;
        }

        public bool IsSeatOccupied { get; private set; }
    }
}
