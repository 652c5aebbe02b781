/*
 * Drives a horizontal strip: a title, an optional "view all" link, and a collection view paged by
 * previous and next buttons. Callers push state through write-only properties. On its first move
 * into a superview, the view wraps the collection in a scroll view, and scroll events then switch
 * the buttons on and off. ItemsSource can be set at any time; each assignment swaps in a new data
 * source.
 */
using System;
using System.Collections;
using System.Windows.Input;
using AppKit;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    [Foundation.Register("StripView")]
    public partial class StripView : CustomViewBase<StripView>
    {
        /// <summary>
        /// This holds the current data source, because the collection view's DataSource property
        /// does not by itself keep it alive.
        /// </summary>
        StripCellSource _stripSource;
        /// <summary>
        /// This flag stops later superview moves from wrapping the collection view a second time
        /// and adding duplicate Scrolled handlers.
        /// </summary>
        private bool _isScrollSetUp;
        public StripView() : base()
        {
        }

        public StripView(CoreGraphics.CGRect frameRect) : base(frameRect)
        {
        }

        public StripView(Foundation.NSCoder coder) : base(coder)
        {
        }

        public StripView(IntPtr handle) : base(handle)
        {
        }

        public StripView(Foundation.NSObjectFlag t) : base(t)
        {
        }

        public string TitleStringValue
        {
            set
            {
                lbl.StringValue = value;
            }
        }

        public bool IsViewAllVisible
        {
            set
            {
                lblViewAll.Hidden = !value;
            }
        }

        public ICommand ViewAllCommand
        {
            set
            {
                lblViewAll.Command = value;
                // The link is clickable only when a command is given; setting null disables it.
                lblViewAll.EnabledCommand = value != null;
                lblViewAll.StringValue = AppResource.ViewAll;
            }
        }

        public IEnumerable ItemsSource
        {
            set
            {
                // A new source is built on each assignment and replaces the old one; no items are
                // merged.
                _stripSource = new StripCellSource(collectionView, value);
                collectionView.DataSource = _stripSource;
            }
        }

        /// <summary>
        /// Only the first move into a superview wraps the collection view and adds the Scrolled
        /// handler.
        /// </summary>
        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();
            if (_isScrollSetUp)
            {
                return;
            }

            _isScrollSetUp = true;

            var scrScroll = collectionView.SetupScrollView();
            scrScroll.HorizontalScrollElasticity = NSScrollElasticity.Allowed;
            scrScroll.VerticalScrollElasticity = NSScrollElasticity.None;

            scrScroll.Scrolled += ScrollView_Scrolled;
            // The buttons page the scroll view a screen at a time, not one item at a time.
            btnNext.Command = new MvxCommand(scrScroll.ScrollPageForward);
            btnPrev.Command = new MvxCommand(scrScroll.ScrollPageBackward);

            // This assumes the strip starts scrolled to the beginning, so only the next button is
            // live until the first Scrolled event.
            btnPrev.Enabled = false;
            btnNext.Enabled = true;
        }

        void ScrollView_Scrolled(object sender, ScrollPosition[] e)
        {
            // A missing or empty position array leaves the buttons as they are, and only the first
            // entry is read.
            if (e == null || e.Length == 0)
                return;

            // At the start previous is disabled; at the end next is disabled.
            btnPrev.Enabled = e[0] != ScrollPosition.Start;
            btnNext.Enabled = e[0] != ScrollPosition.End;
        }
    }
}
