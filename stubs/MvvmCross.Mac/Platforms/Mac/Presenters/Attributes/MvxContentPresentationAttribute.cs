// Stand-in for MvvmCross's Mac platform (not served): the view becomes the content of the main
// window (what the presenter does for views without an attribute).
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Mac.Presenters.Attributes
{
    public class MvxContentPresentationAttribute : MvxBasePresentationAttribute
    {
    }
}
