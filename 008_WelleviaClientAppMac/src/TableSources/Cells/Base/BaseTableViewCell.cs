using AppKit;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Platforms.Mac.Views;

namespace Wellevia.ClientApp.Mac.TableSources.Cells.Base
{
    /// <summary>
    /// Base for table cells bound to a TModel. Setup happens on attach, not in a constructor.
    /// </summary>
    public abstract class BaseTableViewCell<TModel> : MvxTableCellView
    {
        /// <summary>
        /// A clear layer background lets the table's own background show through the cell.
        /// </summary>
        void Initialize()
        {
            WantsLayer = true;
            Layer.BackgroundColor = NSColor.Clear.CGColor;
        }

        public override void ViewWillMoveToSuperview(NSView newSuperview)
        {
            base.ViewWillMoveToSuperview(newSuperview);

            // Detaching passes a null superview and is skipped. Every attach runs Initialize and
            // SetupCellView again.
            if (newSuperview != null)
            {
                Initialize();
                SetupCellView();
            }
        }

        protected virtual void SetupCellView()
        {
        }

        protected abstract void SetBindings();

        #region OnDataContextChanged
        public void OnDataContextChanged()
        {
        }
        #endregion OnDataContextChanged
    }
}
