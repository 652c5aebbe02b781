using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Mac.Converters;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// A genre or way of playing to choose: its name and a check box that shows whether it is
    /// chosen; a click on the row chooses it or drops it.
    /// </summary>
    public class PlayStyleRow : MvxView
    {
        public PlayStyleRow()
        {
            NameLabel = new NSTextField { Editable = false, Bordered = false };
            CheckBox = new NSButton();
            AddSubview(NameLabel);
            AddSubview(CheckBox);
            var set = this.CreateBindingSet<PlayStyleRow, InstrumentDetailSelectableItemModel>();
            set.Bind(NameLabel).To(vm => vm.Name);
            set.Bind(CheckBox).For(v => v.State).To(vm => vm.IsSelected).WithConversion(new BtnCheckStateConverter());
            set.Apply();
        }

        public NSTextField NameLabel { get; }

        public NSButton CheckBox { get; }

        public override void MouseDown(NSEvent theEvent)
        {
            if (DataContext is InstrumentDetailSelectableItemModel item && item.Enabled)
                item.IsSelected = !item.IsSelected;
        }
    }
}
