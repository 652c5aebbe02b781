// Stand-in for MvvmCross's Mac platform (not served): the property a binding binds on a Mac
// control when it names none (a button runs its command on Activated, a text field binds its
// StringValue, a table source its ItemsSource...).
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;

namespace MvvmCross.Platforms.Mac.Binding.Binders
{
    public static class MvxMacDefaultBindingNames
    {
        public static void Fill(IMvxBindingNameRegistry registry)
        {
            registry.AddOrOverwrite(typeof(NSControl), MvxMacPropertyBinding.NSControl_Activated);
            registry.AddOrOverwrite(typeof(NSTextField), MvxMacPropertyBinding.NSTextField_StringValue);
            registry.AddOrOverwrite(typeof(NSSlider), MvxMacPropertyBinding.NSSlider_DoubleValue);
            registry.AddOrOverwrite(typeof(NSSegmentedControl), MvxMacPropertyBinding.NSSegmentedControl_SelectedSegment);
            registry.AddOrOverwrite(typeof(NSImageView), MvxMacPropertyBinding.NSImageView_Image);
            registry.AddOrOverwrite(typeof(MvxTableViewSource), nameof(MvxTableViewSource.ItemsSource));
        }
    }
}
