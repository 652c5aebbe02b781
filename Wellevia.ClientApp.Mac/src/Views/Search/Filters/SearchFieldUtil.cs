using AppKit;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    /// <summary>
    /// Colours the underline box of a search field: inactive by default, darker while the pointer
    /// is over the field, and the active colour while the field has the focus.
    /// </summary>
    public static class SearchFieldUtil
    {
        public static void Setup(NSBox underline)
        {
            underline.BoxType = NSBoxType.NSBoxCustom;
            underline.BorderWidth = 0;
            ChangeUnderlineToDefault(underline);
        }

        public static void ChangeUnderlineToDefault(NSBox underline)
        {
            underline.FillColor = Colors.EvsanorTextFieldUnderlineInactive;
        }

        public static void ChangeUnderlineToIndicatePointerEntered(NSBox underline)
        {
            underline.FillColor = Colors.LightSlateGrey;
        }

        public static void ChangeUnderlineToIndicateFocusGrabbed(NSBox underline)
        {
            underline.FillColor = Colors.EvsanorTextFieldUnderlineActive;
        }
    }
}
