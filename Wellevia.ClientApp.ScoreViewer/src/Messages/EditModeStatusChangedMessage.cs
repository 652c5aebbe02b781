using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.ScoreViewer.Messages
{
    /// <summary>
    /// The preset symbols panel entered or left its edit mode.
    /// </summary>
    public class EditModeStatusChangedMessage : MvxMessage
    {
        public EditModeStatusChangedMessage(object sender, bool isInEditMode) : base(sender)
        {
            IsInEditMode = isInEditMode;
        }

        public bool IsInEditMode { get; }
    }
}
