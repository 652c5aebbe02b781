/*
 * Shows a placeholder while a WorktitleViewModel's IsSkeleton flag is true, and can pulse the
 * placeholder's opacity. Both constructors build the binding set, so the binding only resolves
 * once DataContext is set to that view model. The binding context is created with the instance, so
 * DataContext can be assigned straight after construction. StartAnimating needs only the
 * skeletonView outlet to be connected.
 */
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Utils;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.Skeletons
{
    [Register("WorktitleSkeletonView")]
    public partial class WorktitleSkeletonView : CustomViewBase<WorktitleSkeletonView>, IMvxBindingContextOwner
    {
        public WorktitleSkeletonView(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        public WorktitleSkeletonView() : base()
        {
            Initialize();
        }

        public IMvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        /// <summary>
        /// The loading view model whose IsSkeleton shows and hides the placeholder.
        /// </summary>
        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        /// <summary>
        /// Pulses the placeholder's opacity until the loading binding hides it.
        /// </summary>
        public void StartAnimating()
        {
            // The animation goes onto skeletonView.Layer, so layer backing is turned on first to
            // make sure that layer exists.
            skeletonView.WantsLayer = true;
            var pulse = CABasicAnimation.FromKeyPath("opacity");
            pulse.From = NSNumber.FromFloat(1f);
            pulse.To = NSNumber.FromFloat(UIKitConstants.SkeletonPulseMinOpacity);
            pulse.Duration = UIKitConstants.SkeletonPulseDuration;
            // AutoReverses fades the view back to full opacity on each cycle, and a repeat count
            // of float.MaxValue keeps the pulse running in practice without end.
            pulse.AutoReverses = true;
            pulse.RepeatCount = float.MaxValue;
            // A new animation added under a key already in use replaces the old one, so repeated
            // calls still leave a single pulse running.
            skeletonView.Layer.AddAnimation(pulse, UIKitConstants.SkeletonPulseAnimationKey);
        }

        private void Initialize()
        {
            // While IsSkeleton is true, the skeleton placeholder is shown, and it is
            // hidden once loading ends.
            var set = this.CreateBindingSet<WorktitleSkeletonView, WorktitleViewModel>();
            set.Bind(skeletonView).For(v => v.Hidden).To(x => x.IsSkeleton).WithConversion(new BoolInvertionConverter());
            set.Apply();
        }

        [Outlet]
        NSView skeletonView { get; set; }
    }
}
