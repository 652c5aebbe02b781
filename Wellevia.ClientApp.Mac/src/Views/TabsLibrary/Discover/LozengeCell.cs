/*
 * A content strip row with a paged horizontal collection and next/previous buttons. SetBindings
 * subscribes to the paging scroll view's Scrolled event and points each button at a new command
 * that pages that scroll view. ScrollView_Scrolled then shows or hides the buttons from the
 * reported position.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using MvvmCross.Commands;
using FFImageLoading;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    [Register("LozengeCell")]
    public class LozengeCell : BaseTableViewCell<ContentStripViewModel>
    {
        protected override void SetBindings()
        {
            base.SetBindings();
            var collectionSource = collectionView.EnclosingScrollView as BaseScrollViewWithPaging;
            // The handler is removed before it is added, so repeated SetBindings on a reused cell
            // leave one handler. With a standard event, removing an unattached handler does
            // nothing.
            collectionSource.Scrolled -= ScrollView_Scrolled;
            collectionSource.Scrolled += ScrollView_Scrolled;

            // Each call creates fresh commands that capture the current scroll view.
            btnNext.Command = new MvxCommand(() => collectionSource.ScrollPageForward());
            btnPrev.Command = new MvxCommand(() => collectionSource.ScrollPageBackward());
        }

        void ScrollView_Scrolled(object sender, ScrollPosition[] e)
        {
            // Only the first position is read. At Start only Next shows, at End only Prev shows,
            // and anywhere between both show.
            if (e[0] == ScrollPosition.Start)
            {
                btnPrev.Hidden = true;
                btnNext.Hidden = false;
            }
            else  if (e[0] == ScrollPosition.End)
            {
                btnPrev.Hidden = false;
                btnNext.Hidden = true;
            }
            else
            {
                btnPrev.Hidden = false;
                btnNext.Hidden = false;
            }
        }

        [Outlet]
        ViewWithCommand btnNext { get; set; }

        [Outlet]
        ViewWithCommand btnPrev { get; set; }

        [Outlet]
        NSCollectionView collectionView { get; set; }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
