// Stand-in for MvvmCross (not served): base of the hints handed to the presenter through
// IMvxNavigationService.ChangePresentation.
namespace MvvmCross.ViewModels
{
    public abstract class MvxPresentationHint
    {
    }
}
