// Stand-in for MvvmCross (not served): arguments of the change-presentation events; ViewModel is the
// one a close hint names, else null.
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public class ChangePresentationEventArgs : MvxNavigateEventArgs
    {
        public ChangePresentationEventArgs(MvxPresentationHint hint)
            : base((hint as MvxClosePresentationHint)?.ViewModelToClose)
        {
            Hint = hint;
        }

        public MvxPresentationHint Hint { get; }

        /// <summary>The presenter's answer; set before the After event.</summary>
        public bool? Result { get; set; }
    }
}
