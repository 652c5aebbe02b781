/*
 * Shows a forced-update screen for ForceUpdateViewModel: title, description, current version, a
 * disclaimer, HTML release notes in a WKWebView, an update button and, if the view model allows, a
 * skip control. InitializeCustomViews builds the button and the navigation bar and gives the web
 * view a zero height constraint. InitializeBindings binds the button it created, so it relies on
 * InitializeCustomViews having run first. Each time ReleaseNotesHtml is set, the HTML loads and
 * ContentWrappingDelegate writes the page's scroll height into that constraint, so the web view
 * grows to fit its content.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using MvvmCross;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Update;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Onboarding;
using Wellevia.MacOSUtils;
using WebKit;

namespace Wellevia.ClientApp.Mac.Views
{
    [Register ("ForceUpdateView")]
    public class ForceUpdateView : BaseViewController
    {
        #region Properties
        protected override bool IsToolbarVisible => false;

        private RoundedButton _updateBtn;
        private string _releaseNotesHtml;
        #endregion

        private OnboardingNavigationView _navigationView;

        public ForceUpdateView() : base("ForceUpdateView")
        {
        }

        /// <summary>
        /// Write-only so the binding below can push HTML in. The value is always stored, but the
        /// page loads only when both the webView outlet and the HTML are non-null.
        /// </summary>
        public string ReleaseNotesHtml
        {
            set
            {
                _releaseNotesHtml = value;
                if (webView != null && _releaseNotesHtml != null)
                {
                    webView.LoadHtmlString(_releaseNotesHtml, null);
                    // A new delegate goes with each load. Once that page finishes, its
                    // DidFinishNavigation resizes the web view.
                    webView.NavigationDelegate = new ContentWrappingDelegate();
                }
            }
        }

        protected override void InitializeCustomViews()
        {
            var vm = (ForceUpdateViewModel)ViewModel;
            // Text is set directly here and bound again in InitializeBindings. A null string from
            // the view model becomes empty text.
            title.StringValue = vm.Title ?? string.Empty;
            description.StringValue = vm.Description ?? string.Empty;

            var updateText = vm.UpdateBtnLbl ?? string.Empty;
            _updateBtn = new RoundedButton { StringValue = updateText };

            // The command is set here and also bound to the same UpdateCommand in
            // InitializeBindings.
            _updateBtn.Command = vm.UpdateCommand;

            viewHolderButton.AddSubview(_updateBtn);

            currentVersion.StringValue = vm.CurrentVersion ?? string.Empty;

            // The release notes' height follows the loaded page (ContentWrappingDelegate), so the
            // web view's layout gives it a height constraint.
            webView.HeightAnchor.ConstraintEqualTo(0).Active = true;

            _navigationView = new OnboardingNavigationView();
            // No back control at all. Skip shows only when UpdateCanBeSkipped is true, and then
            // runs SkipCommand.
            _navigationView.ShowBack = false; _navigationView.IsBackLabelVisible = false; _navigationView.ShowSkip = vm.UpdateCanBeSkipped;
            _navigationView.SkipCommand = vm.SkipCommand;
            topNavigationView.AddSubview(_navigationView);

            Title = vm.Title ?? string.Empty;
        }

        protected override void InitializeBindings()
        {
            var set = this.CreateBindingSet<ForceUpdateView, ForceUpdateViewModel>();

            // The disclaimer shows the label with a leading asterisk; "Note" would display as
            // "*Note".
            set.Bind(disclaimer).ToExpression(vm => "*" + vm.DontWorryYourAccountIsSafeLabel);
            set.Bind(currentVersion).ToExpression(vm => vm.CurrentVersion);
            set.Bind(title).ToExpression(vm => vm.Title);
            set.Bind(description).ToExpression(vm => vm.Description);
            // This binds by name to the write-only ReleaseNotesHtml property, so each new HTML
            // value from the view model reloads the web view.
            set.Bind(this).For("ReleaseNotesHtml").ToExpression(_ => _.ReleaseNotesHtml);

            set.Bind(_updateBtn).For("Command").To(vm => vm.UpdateCommand);

            set.Apply();
        }

        protected override void SetElementsAppearance()
        {
        }

        [Outlet]
        private WelleviaTextField currentVersion { get; set; }

        [Outlet]
        private WelleviaTextField description { get; set; }

        [Outlet]
        private WelleviaTextField disclaimer { get; set; }

        [Outlet]
        private WelleviaTextField title { get; set; }

        [Outlet]
        private NSView topNavigationView { get; set; }

        [Outlet]
        private NSView viewHolderButton { get; set; }

        [Outlet]
        private WKWebView webView { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears the field. The null checks skip outlets that
        /// were never connected or are already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (currentVersion != null)
            {
                currentVersion.Dispose();
                currentVersion = null;
            }

            if (description != null)
            {
                description.Dispose();
                description = null;
            }

            if (disclaimer != null)
            {
                disclaimer.Dispose();
                disclaimer = null;
            }

            if (title != null)
            {
                title.Dispose();
                title = null;
            }

            if (topNavigationView != null)
            {
                topNavigationView.Dispose();
                topNavigationView = null;
            }

            if (viewHolderButton != null)
            {
                viewHolderButton.Dispose();
                viewHolderButton = null;
            }

            if (webView != null)
            {
                webView.Dispose();
                webView = null;
            }
        }

        /// <summary>
        /// After a page load, sets the web view's height constraint to the page's content height.
        /// </summary>
        private class ContentWrappingDelegate : WKNavigationDelegate
        {

            public override async void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
            {
                // Picks the first constraint on the web view whose first attribute is Height,
                // which is where the zero constraint from InitializeCustomViews lives. First
                // throws InvalidOperationException if there is none.
                var heightConstraint = webView.Constraints.First(x => x.FirstAttribute == NSLayoutAttribute.Height);

                // The script result arrives as an NSObject. Only an NSNumber changes the height: a
                // result of 640 sets Constant to 640, and any other result leaves the height as it
                // was.
                var height = await webView.EvaluateJavaScriptAsync("document.documentElement.scrollHeight");
                if (height is NSNumber number)
                    heightConstraint.Constant = number.NFloatValue;
            }
        }
    }
}
