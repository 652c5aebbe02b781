using System;
using System.Windows.Input;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;

namespace Wellevia.ClientApp.Mac.TableSources.Cells.Base
{
    /// <summary>
    /// Shared base for cell views so data sources can constrain TView and give them a click
    /// command.
    /// </summary>
    public abstract class BaseCollectionView : MvxView
    {
        private ICommand _clickCommand;

        public BaseCollectionView() {
        }

        public BaseCollectionView(NSCoder coder) : base(coder) {
        }

        protected internal BaseCollectionView(IntPtr handle) : base(handle) {
        }

        public ICommand ClickCommand {
            set => _clickCommand = value;
        }

        /// <summary>
        /// A click runs the cell's click command; not calling base keeps it from reaching the base
        /// handling.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            if (_clickCommand != null && _clickCommand.CanExecute(null))
                _clickCommand.Execute(null);
        }
    }
}
