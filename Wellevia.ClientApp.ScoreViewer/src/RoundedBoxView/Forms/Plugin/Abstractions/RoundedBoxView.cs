using Xamarin.Forms;

namespace RoundedBoxView.Forms.Plugin.Abstractions
{
    /// <summary>
    /// The shared half of the rounded box view whose macOS renderer lives in the Mac app: a box
    /// view with rounded corners (BoxView.CornerRadius).
    /// </summary>
    public class RoundedBoxView : BoxView
    {
    }
}
