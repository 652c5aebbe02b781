// Stand-in for AppKit (macOS host, not available here): the page controller delegate base class.
using Foundation;

namespace AppKit
{
	public class NSPageControllerDelegate : NSObject, INSPageControllerDelegate
	{
		/// <summary>
		/// The base methods here return an empty identifier and a new view controller, whereas
		/// calling these base methods in Xamarin.Mac throws.
		/// </summary>
		public virtual string GetIdentifier(NSPageController pageController, NSObject targetObject) => string.Empty;
		public virtual NSViewController GetViewController(NSPageController pageController, string identifier) => new NSViewController();
		public virtual void PrepareViewController(NSPageController pageController, NSViewController viewController, NSObject targetObject) { }
		public virtual void DidTransition(NSPageController pageController, NSObject targetObject) { }
		public virtual void WillStartLiveTransition(NSPageController pageController) { }
		public virtual void DidEndLiveTransition(NSPageController pageController) { }
	}
}
