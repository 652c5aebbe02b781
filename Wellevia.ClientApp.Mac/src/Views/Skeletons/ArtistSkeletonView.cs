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
using static Wellevia.ClientApp.Mac.Utils.UIKitConstants;

namespace Wellevia.ClientApp.Mac.Views.Skeletons
{
    [Register("ArtistSkeletonView")]
    public partial class ArtistSkeletonView : CustomViewBase<ArtistSkeletonView>, IMvxBindingContextOwner 
    {
        public ArtistSkeletonView(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        public ArtistSkeletonView() : base()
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
            skeletonView.WantsLayer = true;
            var pulse = CABasicAnimation.FromKeyPath("opacity");
            pulse.From = NSNumber.FromFloat(1f);
            pulse.To = NSNumber.FromFloat(SkeletonPulseMinOpacity);
            pulse.Duration = SkeletonPulseDuration;
            pulse.AutoReverses = true;
            pulse.RepeatCount = float.MaxValue;
            skeletonView.Layer.AddAnimation(pulse, SkeletonPulseAnimationKey);
        }

        private void Initialize()
        {
            // The skeleton is visible only while IsSkeleton is true; it needs the artist's (or
            // publisher's) page view model as its DataContext.
            var set = this.CreateBindingSet<ArtistSkeletonView, ArtistViewModel>();
            set.Bind(skeletonView).For(v => v.Hidden).To(x => x.IsSkeleton).WithConversion(new BoolInvertionConverter());
            set.Apply();
        }

        [Outlet]
        NSView skeletonView { get; set; }
    }
}
