using AppKit;

namespace Wellevia.ClientApp.Mac.Helpers
{
    /// <summary>
    /// What assistive technology and UI automation find a view by: the view that takes the focus
    /// and the property its identifier is bound to.
    /// </summary>
    public static class ViewA11YHelper
    {
        public const string A11yIdentifierKey = nameof(NSView.AccessibilityIdentifier);

        /// <summary>
        /// The view that takes the assistive focus for the control: the control itself.
        /// </summary>
        public static NSView AssistiveFocus(this NSView view)
        {
            return view;
        }
    }
}
