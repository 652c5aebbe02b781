// Stand-in for MvvmCross's Mac platform (not served): "Visibility" of a view: MvxVisibility.Visible
// (or true) shows it, Collapsed/Hidden (or false, null) hide it.
using System;
using AppKit;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.UI;

namespace MvvmCross.Platforms.Mac.Binding.Target
{
    public class MvxNSViewVisibilityTargetBinding : MvxTargetBinding
    {
        public MvxNSViewVisibilityTargetBinding(NSView target)
            : base(target)
        {
        }

        public override Type TargetValueType => typeof(MvxVisibility);

        public override void SetValue(object value)
        {
            if (!(Target is NSView view))
                return;
            switch (value)
            {
                case MvxVisibility visibility:
                    view.Hidden = visibility != MvxVisibility.Visible;
                    break;
                case bool visible:
                    view.Hidden = !visible;
                    break;
                default:
                    view.Hidden = true;
                    break;
            }
        }
    }
}
