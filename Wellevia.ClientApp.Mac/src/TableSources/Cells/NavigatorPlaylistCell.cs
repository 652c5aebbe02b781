/*
 * Table cell for a playlist in the navigator. Hovering its clickable area switches the arrow to
 * the active play icon, and leaving the area switches it back; the cell makes no bindings of its
 * own.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("NavigatorPlaylistCell")]
    public class NavigatorPlaylistCell : BaseTableViewCell<PlaylistInfoViewModel>
    {
        /// <summary>
        /// Makes no bindings and does not call the base method, which makes none either.
        /// </summary>
        protected override void SetBindings()
        {
        }

        protected override void SetupCellView()
        {
            base.SetupCellView();

            // The hover image name is the play icon's name with Active appended, so both images
            // must exist under those two names. A name that is not found leaves the arrow's image
            // null.
            clickableAria.AddMouseEnteredAction(() =>
            {
                var image = NSImage.ImageNamed(ButtonIcons.Play + "Active");
                imgArrow.Image = image;
            });

            // Leaving restores the plain play icon, so the active icon shows only while the
            // pointer is over the clickable area, not over the arrow outlet itself.
            clickableAria.AddMouseExitedAction(() =>
            {
                var image = NSImage.ImageNamed(ButtonIcons.Play);
                imgArrow.Image = image;
            });
        }

        [Outlet]
        ViewWithCommand arrow { get; set; }

        [Outlet]
        ViewWithCommand clickableAria { get; set; }

        [Outlet]
        MvxCachedImageView cover { get; set; }

        [Outlet]
        AppKit.NSImageView imgArrow { get; set; }

        [Outlet]
        AppKit.NSView selectedBackground { get; set; }

        [Outlet]
        AppKit.NSTextField title { get; set; }

        /// <summary>
        /// Releases the six outlets, disposing and nulling each one that is set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (arrow != null)
            {
                arrow.Dispose();
                arrow = null;
            }

            if (clickableAria != null)
            {
                clickableAria.Dispose();
                clickableAria = null;
            }

            if (cover != null)
            {
                cover.Dispose();
                cover = null;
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

            if (title != null)
            {
                title.Dispose();
                title = null;
            }
        }
    }
}
