using System;
using System.Collections;
using System.Windows.Input;
using AppKit;
using Wellevia.ClientApp.Core.Message;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Score;
using Wellevia.ClientApp.Core.ViewModels.Setlist;
using Wellevia.ClientApp.Mac.TableSources.CellLayouts;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Resources;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    [Foundation.Register("StripView")]
    public partial class StripView : CustomViewBase<StripView>
    {
        StripCellSource _stripSource;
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
            }
        }

        public IEnumerable ItemsSource
        {
            set
            {
                // Each assignment builds a new source and layout, so a previous list is dropped
                // rather than merged.
                _stripSource = new StripCellSource(value, new StripCellLayout());
                // The collection view reads items only through this source; assigning ItemsSource
                // before the nib outlets exist would throw.
                collectionView.DataSource = _stripSource;
            }
        }

        /// <summary>
        /// Runs on every superview change, so each move wraps the collection view again and adds
        /// another Scrolled handler.
        /// </summary>
        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();

            // The strip scrolls sideways only: horizontal bounce is allowed and vertical bounce is
            // turned off.
            var scrScroll = new ScrollView(collectionView, false);
            scrScroll.HorizontalScrollElasticity = NSScrollElasticity.Allowed;
            scrScroll.VerticalScrollElasticity = NSScrollElasticity.None;

            scrScroll.Scrolled += ScrollView_Scrolled;

            // A freshly shown strip starts at its left edge, so only the next button is enabled
            // until a scroll event reports otherwise.
            btnPrev.IsEnabled = false;
            btnNext.IsEnabled = true;
        }

        /// <summary>
        /// Uses only the first position entry; an empty or null array leaves the buttons as they
        /// were.
        /// </summary>
        void ScrollView_Scrolled(object sender, ScrollPosition[] e)
        {
            if (e == null || e.Length == 0)
                return;

            // At position 0 previous is disabled; at MaxPosition next is disabled, so a strip that
            // fits entirely leaves both off.
            btnPrev.IsEnabled = e[0].PositionS32 > 0;
            btnNext.IsEnabled = e[0].PositionS32 < e[0].MaxPosition;
        }
    }
}
