// Stand-in for MvvmCross's Mac platform (not served): registers the Mac target bindings.
using AppKit;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platforms.Mac.Binding.Target;

namespace MvvmCross.Platforms.Mac.Binding
{
    public static class MvxMacBindingBuilder
    {
        /// <summary>
        /// Here this is a static helper, whereas in MvvmCross it is an instance override on a
        /// builder class that derives from MvxCoreBindingBuilder.
        /// </summary>
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<NSView>(MvxMacPropertyBinding.NSView_Visible, view => new MvxNSViewVisibleTargetBinding(view));
            registry.RegisterCustomBindingFactory<NSView>(MvxMacPropertyBinding.NSView_Visibility, view => new MvxNSViewVisibilityTargetBinding(view));
            registry.RegisterCustomBindingFactory<NSTextField>(MvxMacPropertyBinding.NSTextField_StringValue,
                field => new MvxNSControlValueTargetBinding(field, MvxMacPropertyBinding.NSTextField_StringValue, nameof(NSTextField.Changed)));
            registry.RegisterCustomBindingFactory<NSButton>(MvxMacPropertyBinding.NSButton_State,
                button => new MvxNSControlValueTargetBinding(button, MvxMacPropertyBinding.NSButton_State, nameof(NSControl.Activated)));
            foreach (var name in new[] { MvxMacPropertyBinding.NSSlider_DoubleValue, MvxMacPropertyBinding.NSSlider_IntValue, MvxMacPropertyBinding.NSSlider_FloatValue })
            {
                var property = name;
                registry.RegisterCustomBindingFactory<NSSlider>(property,
                    slider => new MvxNSControlValueTargetBinding(slider, property, nameof(NSControl.Activated)));
            }
            registry.RegisterCustomBindingFactory<NSSegmentedControl>(MvxMacPropertyBinding.NSSegmentedControl_SelectedSegment,
                control => new MvxNSControlValueTargetBinding(control, MvxMacPropertyBinding.NSSegmentedControl_SelectedSegment, nameof(NSControl.Activated)));
        }
    }
}
