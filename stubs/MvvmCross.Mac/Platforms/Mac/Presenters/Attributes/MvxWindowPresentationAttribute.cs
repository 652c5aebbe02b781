// Stand-in for MvvmCross's Mac platform (not served): the view is shown in a window of its own.
using MvvmCross.Presenters.Attributes;

namespace MvvmCross.Platforms.Mac.Presenters.Attributes
{
    public class MvxWindowPresentationAttribute : MvxBasePresentationAttribute
    {
        public string Title { get; set; }

        public float Width { get; set; } = 600;

        public float Height { get; set; } = 400;
    }
}
