// Stand-in for Xamarin.Forms.Platform.MacOS (not served): a Frame's renderer (the frame is not drawn here).
namespace Xamarin.Forms.Platform.MacOS
{
	public class FrameRenderer : VisualElementRenderer<Frame>
	{
	}
}
