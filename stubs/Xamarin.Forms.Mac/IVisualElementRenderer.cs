// Stand-in for Xamarin.Forms.Platform.MacOS (not served): what a page's host knows of an element's renderer, so an
// exported renderer of the element's type (a view renderer hosting its native control) stands in for the plain one.
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	public interface IVisualElementRenderer : IRegisterable
	{
		NSView NativeView { get; }

		void SetElement(VisualElement element);
	}
}
