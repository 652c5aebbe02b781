using AppKit;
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
    [Register("PlaylistSkeletonView")]
    public partial class PlaylistSkeletonView : CustomViewBase<PlaylistSkeletonView>, IMvxBindingContextOwner
    {
        public PlaylistSkeletonView(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        public PlaylistSkeletonView() : base()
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
        /// Whether the playlist being loaded can be edited, as set by the playlist page.
        /// </summary>
        public bool IsEditable { get; set; }

        private void Initialize()
        {
            // The skeleton is visible only while IsSkeleton is true; it needs a
            // PlaylistViewModel as its DataContext.
            var set = this.CreateBindingSet<PlaylistSkeletonView, PlaylistViewModel>();
            set.Bind(skeletonView).For(v => v.Hidden).To(x => x.IsSkeleton).WithConversion(new BoolInvertionConverter());
            set.Apply();
        }

        [Outlet]
        NSView skeletonView { get; set; }
    }
}
