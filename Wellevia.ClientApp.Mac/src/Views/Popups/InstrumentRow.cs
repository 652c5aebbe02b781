/*
 * A clickable row showing an instrument model's title. Its binding set is applied in the
 * constructor and follows whatever model is later set as its data context.
 */
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// A chosen instrument: its title; a click opens its configuration.
    /// </summary>
    public class InstrumentRow : MvxView
    {
        public InstrumentRow()
        {
            TitleLabel = new NSTextField { Editable = false, Bordered = false };
            AddSubview(TitleLabel);
            var set = this.CreateBindingSet<InstrumentRow, InstrumentModel>();
            set.Bind(TitleLabel).To(vm => vm.Title);
            set.Apply();
        }

        public NSTextField TitleLabel { get; }

        /// <summary>
        /// Any click runs the model's details command and does not call the base handler. With no
        /// model or no command, a click does nothing.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            (DataContext as InstrumentModel)?.EditDetailsCommand?.Execute();
        }
    }
}
