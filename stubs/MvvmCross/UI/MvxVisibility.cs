// Stand-in for MvvmCross (not served): platform-independent visibility of a view.
namespace MvvmCross.UI
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed,
        Hidden
    }
}
