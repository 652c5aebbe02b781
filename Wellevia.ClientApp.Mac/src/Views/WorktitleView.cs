/*
 * A work title detail page: labels bound to the view model, a description with a "more" link, a
 * collapsible table of parts with instrumentation icons, a related music strip and a skeleton
 * while loading. The more link is shown only when an offscreen measurement finds the description
 * taller than the visible area. Three fields link the bound setters: _currentDescription, _image
 * and _isAllPartsExpanded. The parts area is sized from the icon list and expands or collapses
 * with the expansion flag. A window resize observer, added in ViewDidLoad and removed in
 * ViewWillDisappear, remeasures the description while the parts are expanded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using CoreAnimation;
using Foundation;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using MvvmCross.Platforms.Mac.Binding;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Skeletons;
using Serilog;
using SkiaSharp;
using SkiaSharp.Views.Mac;

namespace Wellevia.ClientApp.Mac.Views
{
    [Register ("WorktitleView")]
    public partial class WorktitleView : BaseViewController
    {
        public WorktitleView() : base("WorktitleView")
        {
        }

        private RoundedButton _btnSave;
        private RoundedButton _btnAction;
        private RoundedButton _btnPrint;
        private RoundedButton _btnViewAllParts;
        /// <summary>
        /// Last instrumentation list from the binding. IsAllPartsExpanded reads its Count, so it
        /// must be set before expansion turns true.
        /// </summary>
        private IList<InstrumentationModel> _image;
        /// <summary>
        /// Shared by the Image and IsAllPartsExpanded setters and the resize handler. Only while it
        /// is true is the parts area shown and the more link recomputed on resize.
        /// </summary>
        private bool _isAllPartsExpanded = false;
        private WorktitleSkeletonView _skeletonView;
        /// <summary>
        /// Raw description as bound, kept separately because the label may show a placeholder
        /// notice instead.
        /// </summary>
        private string _currentDescription;

        /// <summary>
        /// Token returned by AddObserver, which ViewWillDisappear passes back to stop the resize
        /// callbacks.
        /// </summary>
        public NSObject NSWindowDidResizeNotificationObject { get; private set; }

        protected override bool IsToolbarContextMenuVisible => false;

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            // No object filter is passed, so a resize of any window triggers the handler, not only
            // this view's window.
            NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver (NSWindow.DidResizeNotification, ResizeObserver);
        }

        private void ResizeObserver (Foundation.NSNotification obj)
        {
            if (_isAllPartsExpanded) {
                CalculateMoreSection ();
            }
        }

        public override void ViewWillDisappear ()
        {
            base.ViewWillDisappear ();
            NSNotificationCenter.DefaultCenter.RemoveObserver (NSWindowDidResizeNotificationObject);
        }

        public string CurrentDescription {
            set {
                _currentDescription = value;

                // Null or whitespace shows an italic notice instead. _currentDescription still
                // keeps the raw value, so CalculateMoreSection then hides the more link.
                if(String.IsNullOrWhiteSpace (value)) {
                    descriptionLabel.AttributedStringValue = new NSAttributedString (
                        "This Work title is not associated with any commercially released album.",
                        new NSStringAttributes {
                            Font = NSFont.FromFontName (FontnameConst.ArialItalicmt, 14f)
                        }
                    );
                } else {
                    descriptionLabel.StringValue = value;
                }


                // Runs after every description change, so the link always matches the new text.
                CalculateMoreSection ();
            }
        }

        protected void CalculateMoreSection ()
        {
            if(string.IsNullOrWhiteSpace (this._currentDescription))
            {
                LblMore.Hidden = true;
                MoreSectionClickAreaView.Enabled = false;
                return;
            }

            // The measuring field is never added to a view. Its height depends only on the fixed
            // 383-point width and 14 pt ArialMT, not on descriptionLabel's own size.
            NSTextField tryTextField = new NSTextField (new CoreGraphics.CGRect (0.0f, 0.0f, 383.0f, 46.0f));
            tryTextField.AttributedStringValue = new NSAttributedString (
                _currentDescription,
                new NSStringAttributes {
                    Font = NSFont.FromFontName (FontnameConst.ArialMT, 14f)
                }
            );
            tryTextField.LineBreakMode = NSLineBreakMode.ByTruncatingTail;
            tryTextField.MaximumNumberOfLines = 4;
            tryTextField.PreferredMaxLayoutWidth = 383.0f;
            tryTextField.SizeToFit ();
            // With a 14 pt font the field measures up to 4 lines, one more than the visible 3, so
            // text that needs more room than the visible area measures taller than 59 points and
            // gets the "more" link; anything at or below 59 points fits and hides it.
            if (tryTextField.Frame.Height > 59f)
            {
                LblMore.Hidden = false;
                MoreSectionClickAreaView.Enabled = true;
            }else{
                LblMore.Hidden = true;
                MoreSectionClickAreaView.Enabled = false;
            }
        }

        private void HideMoreSection ()
        {
            constraintHeightTblParts.Constant = 0;
            viewContainerBtnViewAllParts.Hidden = true;
            viewContainerLblParts.Hidden = true;
            viewContainerTblParts.Hidden = true;
            btnViewAllPartsPlaceholder.Hidden = true;
        }

        /// <summary>
        /// Only recomputes the more link and leaves the parts area unchanged.
        /// </summary>
        private void EnableMoreSection ()
        {
            CalculateMoreSection ();
        }

        public IList<InstrumentationModel> Image {
            set {
                _image = value;
                if (_isAllPartsExpanded) {
                    SetupInstrumentationImages (_image);

                    // Height grows by 50 points per icon, matching RowHeight, so 4 icons give 200
                    // points. The rows themselves come from the view model's Parts, so the two
                    // counts must agree for the table to fit.
                    constraintHeightTblParts.Constant = _image.Count * 50f;
                    viewContainerBtnViewAllParts.Hidden = false;
                    viewContainerLblParts.Hidden = false;
                    viewContainerTblParts.Hidden = false;
                    btnViewAllPartsPlaceholder.Hidden = true;

                    LblMore.Hidden = true;
                    MoreSectionClickAreaView.Enabled = false;
                    LblMore.StringValue = "Hide parts";

                    // This runs after LblMore was hidden, so the link's final visibility comes
                    // from the description measurement, not from the hiding lines above.
                    CalculateMoreSection ();

                    // A fresh data source of the work's parts is set on every assignment so the
                    // table always reflects the latest list before reloading.
                    tblParts.RowHeight = 50f;
                    tblParts.Source = new WorktitlePartsSource { TableView = tblParts, ParentTableHeight = constraintHeightTblParts, ItemsSource = ((WorktitleViewModel)ViewModel).Parts };

                    tblParts.ReloadData ();

                } else {
                    // Collapsed state: the table gets zero height and the parts containers are
                    // hidden, but the icons and the more link keep their last state.
                    constraintHeightTblParts.Constant = 0f;
                    viewContainerBtnViewAllParts.Hidden = true;
                    viewContainerLblParts.Hidden = true;
                    viewContainerTblParts.Hidden = true;
                    btnViewAllPartsPlaceholder.Hidden = true;
                }
            }
        }

        /// <summary>
        /// Mirrors the Image setter without refreshing the icons. _image must already be non-null,
        /// because its Count sizes the table.
        /// </summary>
        public bool IsAllPartsExpanded {
            set {
                _isAllPartsExpanded = value;

                if (value) {
                    constraintHeightTblParts.Constant = _image.Count * 50f;
                    viewContainerBtnViewAllParts.Hidden = false;
                    viewContainerLblParts.Hidden = false;
                    viewContainerTblParts.Hidden = false;
                    btnViewAllPartsPlaceholder.Hidden = true;

                    LblMore.Hidden = true;
                    MoreSectionClickAreaView.Enabled = false;
                    LblMore.StringValue = "Hide parts";

                    CalculateMoreSection ();

                    tblParts.RowHeight = 50f;
                    tblParts.Source = new WorktitlePartsSource { TableView = tblParts, ParentTableHeight = constraintHeightTblParts, ItemsSource = ((WorktitleViewModel)ViewModel).Parts };
                    tblParts.ReloadData ();
                } else {
                    constraintHeightTblParts.Constant = 0f;
                    viewContainerBtnViewAllParts.Hidden = true;
                    viewContainerLblParts.Hidden = true;
                    viewContainerTblParts.Hidden = true;
                    btnViewAllPartsPlaceholder.Hidden = true;
                }
            }
        }

        /// <summary>
        /// The related music strip: its title, its items and its view-all label; hidden without one.
        /// </summary>
        public ContentStripViewModel RelatedMusic
        {
            set
            {
                relatedMusic.Hidden = value == null;
                relatedMusic.TitleStringValue = value?.Title;
                relatedMusic.ItemsSource = value?.StripItems;
                relatedMusic.ViewAllCommand = value?.ViewAllCommand;
            }
        }

        /// <summary>
        /// Declared here rather than in the designer part, but it is still connected from the nib.
        /// </summary>
        [Outlet]
        TabsLibrary.Discover.StripView relatedMusic { get; set; }

        protected override void InitializeBindings ()
        {
            base.InitializeBindings ();

            var set = this.CreateBindingSet<WorktitleView, WorktitleViewModel> ();

            set.Bind (titleLabel).To (vm => vm.Title).WithConversion("StringValue");
            set.Bind (nameLabel).To (vm => vm.WorktitleTitle).WithConversion ("StringValue");
            set.Bind (lblParts).To(vm => vm.Title).WithConversion("UpcaseStringValue");
            // IsEmpty turns an empty subtitle into Hidden = true. The fallback 0 applies when the
            // binding cannot produce a value.
            set.Bind (lblSubtitle).For(v => v.Hidden).To( vm => vm.SubTitle).WithConversion("IsEmpty").WithFallback(0);
            set.Bind (lblSubtitle).To(vm => vm.SubTitle).WithConversion("StringValue");

            // Image is listed before IsAllPartsExpanded because the expansion setter relies on
            // _image being set.
            set.Bind (this).For("Image").To(x => x.InstrumentationIcons);
            set.Bind(this).For("IsAllPartsExpanded").To(x => x.IsAllPartsExpanded);
            set.Bind(this).For(nameof(RelatedMusic)).To(x => x.RelatedMusic);

            // Setting CurrentDescription also runs CalculateMoreSection.
            set.Bind (this).For("CurrentDescription").To(x => x.Description);

            set.Bind (artistLabel).To (vm => vm.Artist).WithConversion("StringValue");
            set.Bind (publisherLabel).To(vm => vm.Publisher).WithConversion("StringValue");
            // The names open the artist's and the publisher's pages.
            set.Bind (artistButton).For (v => v.Command).To (x => x.ShowArtistCommand);
            set.Bind (publisherButton).For (v => v.Command).To (x => x.ShowPublisherCommand);

            set.Bind (lblCopyright).For (v => v.Hidden).To (vm => vm.CopyrightTitle).WithConversion("IsEmpty").WithFallback(0);
            set.Bind (lblCopyright).To (vm => vm.CopyrightTitle).WithConversion("StringValue");
            set.Bind (editionLabel).To (vm => vm.Edition).WithConversion("StringValue");
            set.Bind (genreLabel).To (vm => vm.Genre).WithConversion("StringValue");
            // NSView_Visible shows the label when IsRestricted is true.
            set.Bind (lblRestricted).For (MvxMacPropertyBinding.NSView_Visible).To (vm => vm.IsRestricted);

            set.Bind (instrumentationLable).For("Hidden").To(vm => vm.Instrumentation).WithConversion("IsEmpty");

            set.Bind (headerCoverImage).For(x => x.ImagePath).To(vm => vm.HeaderCover);

            // Clicking the more area runs ShowDescriptionCommand. The area is enabled only while
            // CalculateMoreSection finds overflowing text.
            set.Bind (MoreSectionClickAreaView).To (x => x.ShowDescriptionCommand);

            set.Bind (print).For (v => v.Command).To (x => x.PrintCommand);
            set.Bind (print).For (MvxMacPropertyBinding.NSView_Visible).To (vm => vm.IsPrintButtonVisible);

            set.Apply ();

            if (this._image != null)
            {
                // Only need to calculate more after binding is applied because CurrentDescription needs to be set
                CalculateMoreSection();
            }

            // Hide / Show skeleton loading
            viewContainerTblParts.Hidden = ((WorktitleViewModel)ViewModel).IsSkeleton;
            // The skeleton covers the header cover image at its current frame and starts
            // animating. The parts table was hidden just above for the same state.
            if (((WorktitleViewModel)ViewModel).IsSkeleton)
            {
                _skeletonView = new WorktitleSkeletonView(headerCoverImage.Frame);
                _skeletonView.DataContext = ViewModel;
                headerCoverImage.AddSubview(_skeletonView);

                _skeletonView.StartAnimating();
            }
        }

        protected override void InitializeCustomViews ()
        {
            headerCoverImage.SetCornerRadius (3);

            // Assigned once rather than bound, so a later replacement of ShowContextMenuCommand is
            // not picked up.
            viewWithCommandInstrumentation.Command = ((WorktitleViewModel)ViewModel).ShowContextMenuCommand;

            // The profile image shows the work title's cover.
            profilePhotoImage.ImagePath = ((WorktitleViewModel)ViewModel).Cover;
            profilePhotoImage.SetCornerRadius (3);

            // Forces an immediate layout pass of the view tree after the corner radii and cover
            // image are set.
            View.NeedsLayout = true;
            View.LayoutSubtreeIfNeeded ();
        }

        private void SetupInstrumentationImages (IList<InstrumentationModel> images)
        {
            var subViews = imgContainer.Subviews;
            // The first pass shows one image view per icon and hides the rest. With 5 views and 3
            // icons, views 0–2 stay visible and views 3–4 are hidden.
            for (var indx = 0; indx < subViews.Length; indx++) {
                if (_image.Count > indx) {
                    subViews [indx].Hidden = false;
                } else {
                    subViews [indx].Hidden = true;
                }
            }

            for (var i = 0; i < _image.Count; i++) {
                // Requires the container to hold at least as many subviews as icons, each an
                // MvxCachedImageView.
                var subView = (MvxCachedImageView)imgContainer.Subviews [i];
                SKImage image;
                {
                    // An empty icon name skips the part, leaving that image view with whatever
                    // image and tooltip it had.
                    var icon = images [i].Icon;
                    if (string.IsNullOrWhiteSpace(icon)) {
                        continue;
                    }
                    // The bundle name is the lowercased icon plus ".png", so "Violin" looks up
                    // "violin.png".
                    var nsImage = NSImage.ImageNamed (icon.ToLower () + ".png");
                    if(nsImage != null) {
                        subView.Image = nsImage;
                    } else {
                        // A missing image is logged and the bundled default instrument image is
                        // shown in its place.
                        Mvx.IoCProvider.Resolve<ILogger>().Error("Could not load instrumentation image");
                        subView.Image = NSImage.ImageNamed ("default_instrument_image");
                    }
                    // The tooltip keeps the icon name in its original case.
                    subView.ToolTip = icon;
                }
            }
        }
    }
}
