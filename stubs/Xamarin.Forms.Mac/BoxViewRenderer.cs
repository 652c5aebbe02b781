// Stand-in for Xamarin.Forms.Platform.MacOS (not served): a BoxView's renderer (the box is not drawn here).
namespace Xamarin.Forms.Platform.MacOS
{
	public class BoxViewRenderer : VisualElementRenderer<BoxView>
	{
	}
}
