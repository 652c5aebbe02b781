/*
 * A selectable row cell for an InstrumentDetailSelectableItemModel that shows the item's name and
 * a check button. Clicking the cell or activating the check runs an externally assigned Command.
 * Bindings hide the separator and the check container while the item is not selected. SetState
 * switches the check image and the layer fills between the selected and unselected looks.
 */
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.BindingContext;

using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    using System;

    using AppKit;

    using CoreGraphics;

    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Mac.Binding;
    using MvvmCross.Platforms.Mac.Binding.BindingContext;
    using MvvmCross.Platforms.Mac.Views;

    using Wellevia.ClientApp.Core.Extensions;
    using Wellevia.ClientApp.Core.Models;
    using Wellevia.ClientApp.Core.ViewModels;
    using Wellevia.ClientApp.Core.ViewModels.Navigator;
    using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
    using Wellevia.ClientApp.Mac.Views;
    using Wellevia.ClientApp.Mac.Views.CustomControls;

    public partial class PlayTypeCell : BaseTableViewCell<InstrumentDetailSelectableItemModel>
    {
        /// <summary>
        /// Can only be set from outside; while it is unset, clicks and check activations do
        /// nothing.
        /// </summary>
        public System.Windows.Input.ICommand Command { set; private get; }

        /// <summary>
        /// This subscribes to check.Activated on every superview move, replacing any earlier
        /// subscription, so Command runs once per activation.
        /// </summary>
        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();

            viewCheckContainer.Layer.BackgroundColor = NSColor.FromRgb(0x84, 0x00, 0xFF).CGColor;
            // Each move to a superview resets the look to unselected, whatever the bound
            // IsSelected value is.
            SetState(false);
            check.Activated -= Check_Activated;
            check.Activated += Check_Activated;
        }

        //changes the separator with the box colors
        public void SetState(bool isSelected)
        {
            // Selected shows the circle-check image, gives the separator the fill the container
            // has when unselected, and turns the container white; unselected clears the image and
            // restores both fills.
            if (isSelected)
            {
                check.Image = NSImage.ImageNamed(ButtonIcons.CircleCheck);
                viewSeparator.Layer.BackgroundColor = NSColor.FromRgb(0x84, 0x00, 0xFF).CGColor;
                viewCheckContainer.Layer.BackgroundColor = NSColor.White.CGColor;
            }
            else
            {
                check.Image = null;
                viewSeparator.Layer.BackgroundColor = new CGColor(102 / 255f, 25 / 255f, 204 / 255f, 1);
                viewCheckContainer.Layer.BackgroundColor = NSColor.FromRgb(0x84, 0x00, 0xFF).CGColor;
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // The base handling runs first, then Command executes with a null parameter.
            base.MouseDown(theEvent);
            Command?.Execute(null);
        }

        private void Check_Activated(object sender, EventArgs e)
        {
            Command?.Execute(null);
        }

        protected override void SetBindings()
        {
            // The inverted converter makes Hidden true while IsSelected is false, so the separator
            // shows only for the selected item; the check container below follows the same rule.
            this.CreateBinding(viewSeparator)
                .For(v => v.Hidden)
                .To((InstrumentDetailSelectableItemModel o) => o.IsSelected)
                .WithConversion(new BoolInvertionConverter())
                .Apply();

            this.CreateBinding(this.lbl).To((InstrumentDetailSelectableItemModel o) => o.Name).Apply();
            this.CreateBinding(this.viewCheckContainer).For(v => v.Hidden).To((InstrumentDetailSelectableItemModel o) => o.IsSelected).WithConversion(new BoolInvertionConverter()).Apply();
        }
    }
}
