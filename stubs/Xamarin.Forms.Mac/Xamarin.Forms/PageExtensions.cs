// Stand-in for Xamarin.Forms.Platform.MacOS (not served): hosting a Forms page in AppKit, through a PageRenderer whose
// view can be added to any NSView.
using AppKit;
using Xamarin.Forms.Platform.MacOS;

namespace Xamarin.Forms
{
	public static class PageExtensions
	{
		public static NSViewController CreateViewController(this Page page)
		{
			Forms.Init();
			// A page hosted alone is the main page of an application of its own, as embedding makes it; hosted
			// (again), its application is the current one.
			Application.Current = page.RealParent as Application ?? new Application { MainPage = page };
			// The page's exported renderer, or the plain one.
			var renderer = Xamarin.Forms.Internals.Registrar.Registered.GetHandlerForObject<PageRenderer>(page) ?? new PageRenderer();
			renderer.SetElement(page);
			return renderer;
		}
	}
}
