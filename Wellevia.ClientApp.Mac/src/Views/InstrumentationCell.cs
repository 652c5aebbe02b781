/*
 * A table row cell for an instrumentation model with a fixed layout: a 32-point icon at the left
 * and a read-only, borderless label beside it, both bound through the base cell's helpers.
 */
using AppKit;
using CoreGraphics;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Row of a work title's parts table: the instrument's icon and its name.
    /// </summary>
    public class InstrumentationCell : BaseTableViewCell<InstrumentationModel>
    {
        /// <summary>
        /// Positions are absolute: the icon spans x 8 to 40, and the label starts at 48, leaving an
        /// 8-point gap.
        /// </summary>
        private readonly NSImageView _icon = new NSImageView(new CGRect(8, 9, 32, 32)) { ImageScaling = NSImageScale.ProportionallyUpOrDown };
        private readonly NSTextField _name = new NSTextField(new CGRect(48, 15, 300, 20)) { Editable = false, Bordered = false, DrawsBackground = false };

        public InstrumentationCell()
        {
            AddSubview(_icon);
            AddSubview(_name);
        }

        protected override void SetBindings()
        {
            base.SetBindings();
            BindImage(_icon, model => model.Icon);
            BindControl(_name, model => model.Icon);
        }
    }
}
