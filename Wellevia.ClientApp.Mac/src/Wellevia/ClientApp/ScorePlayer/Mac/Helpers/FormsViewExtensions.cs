using AppKit;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScorePlayer.Mac.Helpers
{
    /// <summary>
    /// Hosts the score player's Forms page in a native view.
    /// </summary>
    public static class FormsViewExtensions
    {
        /// <summary>
        /// The page's view, added to the view and sized to it; its controller becomes a child of the
        /// parent, so it appears and disappears with it, and it is laid out again when the screen
        /// changes. The controller of an earlier hosting in the parent is released first.
        /// </summary>
        public static NSView AddForms(this NSView view, IScorePage player, string title, NSViewController parent)
        {
            foreach (var earlier in parent.ChildViewControllers)
            {
                earlier.RemoveFromParentViewController();
                earlier.Dispose();
            }
            var controller = ((Page)player).CreateViewController();
            controller.Title = title;
            parent.AddChildViewController(controller);
            var formsView = controller.View;
            formsView.TranslatesAutoresizingMaskIntoConstraints = false;
            formsView.Frame = view.Bounds;
            view.AddSubview(formsView);
            ScreenHelper.Track(controller);
            return formsView;
        }
    }
}
