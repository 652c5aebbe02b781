// Stand-in for MvvmCross (not served): arguments of the navigation service's events.
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public interface IMvxNavigateEventArgs
    {
        IMvxViewModel ViewModel { get; }

        /// <summary>Set by a Before handler to stop the navigation or close.</summary>
        bool Cancel { get; set; }
    }
}
