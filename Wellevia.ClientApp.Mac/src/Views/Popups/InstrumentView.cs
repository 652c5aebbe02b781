using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// An instrument to choose: its title; a click picks it (or drops it when picked).
    /// </summary>
    public class InstrumentView : MvxView
    {
        public InstrumentView()
        {
            TitleLabel = new NSTextField { Editable = false, Bordered = false };
            AddSubview(TitleLabel);
            var set = this.CreateBindingSet<InstrumentView, InstrumentModel>();
            set.Bind(TitleLabel).To(vm => vm.Title);
            set.Apply();
        }

        public NSTextField TitleLabel { get; }

        public override void MouseDown(NSEvent theEvent)
        {
            (DataContext as InstrumentModel)?.SelectInstrumentCommand?.Execute();
        }
    }
}
