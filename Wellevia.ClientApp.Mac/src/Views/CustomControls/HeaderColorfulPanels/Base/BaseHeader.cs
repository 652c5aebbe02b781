/*
 * A base NSView for colourful headers that subclasses fill in by overriding SetUpView and Bind.
 * Both constructors call SetUpView, and the ViewModel setter forwards to Bind with a null hosting
 * view. Root places a PlaylistHeaderView over the whole header, and Description and RemoveButton
 * fall back to that view's content when no control of their own was assigned. A separate panel,
 * held through the Content setter, drives the "more" section: setting CurrentDescription or ending
 * a live resize hides the section, then shows it again when the description label's
 * TotalVisibleLines check reports true. Button activation is passed on to that same panel.
 */
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Wellevia.ClientApp.Mac.Helpers;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels.Base
{
    public class BaseHeader : NSView
    {
        protected const int CircleCoverDiameter = 96;

        /// <summary>
        /// Written only through the Content setter and never cleared; HiddeMoreSection and
        /// EnableMoreSection dereference it without a null check, so Content must be set before
        /// CurrentDescription is assigned or a live resize ends.
        /// </summary>
        private DescriptionColorfulPanelView _content;

        protected DescriptionColorfulPanelView Content
        {
            set
            {
                // A null value is ignored, so the panel held before stays in use.
                if (value == null)
                {
                    return;
                }

                _content = value;
            }
        }

        public BaseHeader()
        {
            // SetUpView is virtual and runs from the base constructor, so a subclass override
            // executes before that subclass's own constructor body.
            SetUpView();
        }

        public BaseHeader(CGRect frameRect) : base(frameRect)
        {
            SetUpView();
        }

        private PlaylistHeaderView _root;
        private NSButton _removeButton;
        private NSTextField _description;

        /// <summary>
        /// The header's panel view; set by SetUpView, it fills the header.
        /// </summary>
        public PlaylistHeaderView Root
        {
            get => _root;
            protected set
            {
                // Detaching the old view first keeps a replaced root from staying under the new
                // one; assigning null just removes it.
                _root?.RemoveFromSuperview();
                _root = value;
                if (value != null)
                {
                    // The frame is copied from Bounds once, at the moment the view is added.
                    value.Frame = Bounds;
                    AddSubview(value);
                }
            }
        }

        public MvxCachedImageView ImageCover { get; protected set; }

        public NSTextField Title { get; protected set; }

        public NSTextField Description
        {
            // A text field set on the header wins; otherwise the root's content supplies it, and
            // with neither the result is null.
            get => _description ?? _root?.Content.Description;
            protected set => _description = value;
        }

        public NSTextField TotalDuration { get; protected set; }

        protected NSLayoutConstraint TitleOffset { get; set; }

        protected NSLayoutConstraint DescriptionOffset { get; set; }

        protected NSLayoutConstraint DurationOffset { get; set; }

        /// <summary>
        /// The panel's button, unless SetUpView gives the header another.
        /// </summary>
        public NSButton RemoveButton
        {
            get => _removeButton ?? _root?.Content.RemoveButton;
            protected set => _removeButton = value;
        }

        /// <summary>
        /// The page's view model: the header shows it from now on.
        /// </summary>
        public MvvmCross.ViewModels.IMvxViewModel ViewModel
        {
            // The model goes to Bind with no hosting view, so anything shown comes only from a
            // subclass's Bind override.
            set => Bind<MvvmCross.Platforms.Mac.Views.MvxViewController, MvvmCross.ViewModels.IMvxViewModel>(null, value);
        }

        public override void ViewDidMoveToSuperview()
        {
        }

        private string _currentDescription;

        public string CurrentDescription
        {
            set
            {
                _currentDescription = value;
                CalculateMoreSection();
            }
        }

        protected void CalculateMoreSection()
        {
            // Resetting first makes each recalculation start from the hidden, justified state, so
            // a section shown earlier is hidden again once the check no longer reports true.
            HiddeMoreSection();
            EnableMoreSection();
        }

        private void HiddeMoreSection()
        {
            _content.LblDescription.Alignment =
                NSTextAlignment.Justified;
            _content.MoreSectionLbl.Hidden = true;
            _content.MoreSectionClickArea.Hidden = true;
        }

        private void EnableMoreSection()
        {
            _content.LblDescription.TotalVisibleLines(out var totalVisibleLines);
            // The out flag from TotalVisibleLines alone decides; when it is false the section
            // stays as HiddeMoreSection left it.
            if (!totalVisibleLines)
            {
                return;
            }

            _content.LblDescription.Alignment =
                NSTextAlignment.Left;
            _content.MoreSectionLbl.Hidden = false;
            _content.MoreSectionClickArea.Hidden = false;
        }

        public override void ViewDidEndLiveResize()
        {
            CalculateMoreSection();
        }

        public virtual void SetUpView()
        {
        }

        public virtual void Bind<THostingView, TViewModel>(THostingView view, TViewModel viewModel)
            where THostingView : MvvmCross.Platforms.Mac.Views.MvxViewController
            where TViewModel : MvvmCross.ViewModels.IMvxViewModel
        {
        }

        /// <summary>
        /// The panel's buttons that ActivateButtons turned on, by their type.
        /// </summary>
        public System.Collections.Generic.IDictionary<DescriptionColorfulPanelView.ButtonType, RoundedButton> ActivatedButtons => _content?.ActivatedButtons;

        /// <summary>
        /// The area of the panel's "more" link, which opens the whole description.
        /// </summary>
        public ViewWithCommand MoreSectionClickArea => _content?.MoreSectionClickArea;

        public void ActivateButtons(params DescriptionColorfulPanelView.ButtonType[] buttonTypes)
        {
            // Without a content panel this call does nothing, and ActivatedButtons returns null.
            _content?.ActivateButtons(buttonTypes);
        }
    }
}
