// Stand-in for MvvmCross's Mac platform (not served): "Visible" of a view: true shows it (Hidden
// is the opposite).
using AppKit;
using MvvmCross.Binding.Bindings.Target;

namespace MvvmCross.Platforms.Mac.Binding.Target
{
    public class MvxNSViewVisibleTargetBinding : MvxTargetBinding<NSView, bool>
    {
        public MvxNSViewVisibleTargetBinding(NSView target)
            : base(target)
        {
        }

        protected override void SetValue(bool value)
        {
            Target.Hidden = !value;
        }
    }
}
