/*
 * Shows one InstrumentModel as a table cell, using MvvmCross bindings to put its Title in the
 * title label and its Source in the description label.
 */
using AppKit;

using CoreGraphics;

using CoreImage;

using MvvmCross.Platforms.Mac.Binding.BindingContext;

using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;

using RoundedBoxView.Forms.Plugin.Abstractions;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    using AppKit;

    using CoreGraphics;

    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Mac.Binding;
    using MvvmCross.Platforms.Mac.Binding.BindingContext;
    using MvvmCross.Platforms.Mac.Views;

    using Wellevia.ClientApp.Core.ViewModels;
    using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
    using Wellevia.ClientApp.Mac.Views.CustomControls;

    public partial class SelectedInstrumentCellView : BaseTableViewCell<InstrumentModel>
    {
        /// <summary>
        /// Only forwards to the base class.
        /// </summary>
        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            // Adds no behavior of its own, so removing this override leaves the cell's behavior
            // unchanged.
            base.ViewWillMoveToWindow(newWindow);
        }

        /// <summary>
        /// Binds only the two text labels; the icon and close views are not bound here.
        /// </summary>
        protected override void SetBindings()
        {
            // Each binding reads from the cell's InstrumentModel item; the lambda names the
            // property shown, here Title.
            this.CreateBinding(this.lblInstrumentTitle).To((InstrumentModel o) => o.Title).Apply();
            // The description label shows the model's Source property, not a separate description
            // field.
            this.CreateBinding(this.lblInstrumentDescription).To((InstrumentModel o) => o.Source).Apply();
        }
    }
}
