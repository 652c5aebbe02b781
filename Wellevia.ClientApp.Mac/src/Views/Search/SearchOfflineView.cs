/*
 * Declares a native view that hosts an OfflineView inside the designer's container outlet.
 * InitializeCustomViews builds the OfflineView, adds it to the container and pins it there with
 * Auto Layout constraints, so it must run after the outlets are loaded.
 */
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Foundation.Register("SearchOfflineView")]
    public partial class SearchOfflineView : CustomViewBase<SearchOfflineView>
    {
        void Initialize()
        {
        }

        /// <summary>
        /// This stays null until InitializeCustomViews has run, and callers reach the embedded
        /// offline view through it.
        /// </summary>
        public OfflineView OfflineView { get; private set; }

        internal void InitializeCustomViews()
        {
            OfflineView = new OfflineView();
            // Turning this off keeps the autoresizing mask from producing constraints that would
            // clash with the explicit ones added below.
            OfflineView.TranslatesAutoresizingMaskIntoConstraints = false;

            // The view must be in the container before constraints that relate the two views are
            // added.
            viewOfflineContainer.AddSubview(OfflineView);
            var leadingConstraint = NSLayoutConstraint.Create(OfflineView, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, viewOfflineContainer, NSLayoutAttribute.Leading, 1, 0);
            var trailingConstraint = NSLayoutConstraint.Create(OfflineView, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, viewOfflineContainer, NSLayoutAttribute.Trailing, 1, 0);
            // Only the leading edge, trailing edge and vertical centre are pinned, so the offline
            // view's height has to come from its own content.
            var centerConstraint = NSLayoutConstraint.Create(OfflineView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, viewOfflineContainer, NSLayoutAttribute.CenterY, 1, 0);

            viewOfflineContainer.AddConstraints(new[] { leadingConstraint, trailingConstraint, centerConstraint });
        }


    }
}
