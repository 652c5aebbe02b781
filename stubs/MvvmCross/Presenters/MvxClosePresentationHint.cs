// Stand-in for MvvmCross (not served): asks the presenter to close the view of a view model.
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters.Hints
{
    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; }
    }
}
