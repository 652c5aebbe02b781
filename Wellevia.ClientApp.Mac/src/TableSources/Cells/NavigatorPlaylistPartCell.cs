/*
 * Table cell for one part of a playlist in the navigator. It swaps the arrow image on hover in the
 * same way as the playlist cell, but on its content placeholder.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("NavigatorPlaylistPartCell")]
    public class NavigatorPlaylistPartCell : BaseLibraryCell<IPartModel>
    {
        /// <summary>
        /// Overrides without calling base, so the library cell's CellContent view and its cover,
        /// title and artist bindings are not made for this cell.
        /// </summary>
        protected override void SetBindings()
        {
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();

            // SetupCellView runs each time the cell moves into a superview, so
            // AddMouseEnteredAction and AddMouseExitedAction are called again on every such move.
            contentPlaceholder.AddMouseEnteredAction(() =>
            {
                var image = NSImage.ImageNamed(ButtonIcons.Play + "Active");
                imgArrow.Image = image;
            });

            contentPlaceholder.AddMouseExitedAction(() =>
            {
                var image = NSImage.ImageNamed(ButtonIcons.Play);
                imgArrow.Image = image;
            });
        }

        [Outlet]
        ViewWithCommand contentPlaceholder { get; set; }

        [Outlet]
        AppKit.NSImageView imgArrow { get; set; }

        [Outlet]
        AppKit.NSView selectedBackground { get; set; }

        /// <summary>
        /// Disposes and nulls each outlet that is still set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (contentPlaceholder != null)
            {
                contentPlaceholder.Dispose();
                contentPlaceholder = null;
            }

            if (imgArrow != null)
            {
                imgArrow.Dispose();
                imgArrow = null;
            }

            if (selectedBackground != null)
            {
                selectedBackground.Dispose();
                selectedBackground = null;
            }
        }
    }
}
