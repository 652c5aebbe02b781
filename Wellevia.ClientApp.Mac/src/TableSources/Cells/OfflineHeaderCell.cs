/*
 * Shows a header row in a list whose data is a plain string. The label is bound to the whole data
 * context, so the string itself becomes the text, shown in 14-point bold white.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("OfflineHeaderCell")]
    public class OfflineHeaderCell : BaseTableViewCell<string>
    {
        void Initialize()
        {
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<OfflineHeaderCell, string>())
            {
                // The path vm => vm binds to the string itself rather than to a property of it.
                BindControl(lbl, vm => vm);
                set.Apply();
            }
        }

        protected override void SetupCellView()
        {
            lbl.Font = NSFont.BoldSystemFontOfSize(14);
            lbl.TextColor = NSColor.White;
        }

        [Outlet]
        NSTextField lbl { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (lbl != null)
            {
                lbl.Dispose();
                lbl = null;
            }
        }
    }
}
