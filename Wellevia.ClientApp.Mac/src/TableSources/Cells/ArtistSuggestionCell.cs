/*
 * Table cell that shows one artist suggestion string. The label takes the row's string when the
 * cell is set up, the underline starts hidden and the owner can toggle it, and a click hands the
 * row's string to a handler the owner supplies.
 */
using System;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("ArtistSuggestionCell")]
    public class ArtistSuggestionCell : BaseTableViewCell<string>
    {
        public void SetUnderlineVisibility(bool isVisible)
        {
            underline.Hidden = !isVisible;
        }

        public void SetClickAction(Action<string> itemClickHandler)
        {
            // The data context is read when the click happens, not when the handler is set, so a
            // reused cell passes its current string. A context that is not a string passes null.
            viewCommand.Callback = (_) => { itemClickHandler.Invoke(DataContext as string); };
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();
            underline.Hidden = true;
            // The row shows its suggested artist.
            lbl.StringValue = ViewModel ?? string.Empty;
        }

        protected override void SetBindings()
        {
        }

        [Outlet]
        AppKit.NSTextField lbl { get; set; }

        [Outlet]
        AppKit.NSBox underline { get; set; }

        [Outlet]
        ViewWithCommand viewCommand { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (lbl != null)
            {
                lbl.Dispose();
                lbl = null;
            }

            if (underline != null)
            {
                underline.Dispose();
                underline = null;
            }

            if (viewCommand != null)
            {
                viewCommand.Dispose();
                viewCommand = null;
            }
        }
    }
}
