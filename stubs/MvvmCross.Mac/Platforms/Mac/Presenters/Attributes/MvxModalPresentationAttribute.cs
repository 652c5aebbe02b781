// Stand-in for MvvmCross's Mac platform (not served): the view is presented modally over the
// current content.
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Mac.Presenters.Attributes
{
    public class MvxModalPresentationAttribute : MvxBasePresentationAttribute
    {
    }
}
