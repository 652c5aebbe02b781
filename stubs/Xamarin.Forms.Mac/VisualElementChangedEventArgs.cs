// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the element change of a page renderer.
namespace Xamarin.Forms.Platform.MacOS
{
	public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
	{
		public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
		{
		}
	}
}
