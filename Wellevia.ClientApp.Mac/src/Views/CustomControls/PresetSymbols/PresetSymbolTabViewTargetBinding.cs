using System;
using AppKit;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    /// <summary>
    /// The preset symbol tab a tab view shows (its tabs stand in the order of the tabs' enum): the
    /// view model's tab is selected, and a tab the user selects goes back to the view model.
    /// </summary>
    public class PresetSymbolTabViewTargetBinding : MvxTargetBinding
    {
        public PresetSymbolTabViewTargetBinding(NSTabView target) : base(target)
        {
        }

        public override Type TargetValueType => typeof(PresetSymbolTab);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override void SetValue(object value)
        {
            (Target as NSTabView)?.SelectAt((int)(PresetSymbolTab)value);
        }

        public override void SubscribeToEvents()
        {
            if (Target is NSTabView tabView)
                tabView.DidSelect += TabView_DidSelect;
        }

        private void TabView_DidSelect(object sender, NSTabViewItemEventArgs e)
        {
            FireValueChanged((PresetSymbolTab)(int)((NSTabView)sender).SelectedIndex);
        }
    }
}
