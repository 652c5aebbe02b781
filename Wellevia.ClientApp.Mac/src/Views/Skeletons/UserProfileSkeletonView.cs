using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Utils;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.User;
using static Wellevia.ClientApp.Mac.Utils.UIKitConstants;

namespace Wellevia.ClientApp.Mac.Views.Skeletons
{
    [Register("UserProfileSkeletonView")]
    public partial class UserProfileSkeletonView : CustomViewBase<UserProfileSkeletonView>, IMvxBindingContextOwner
    {
        public UserProfileSkeletonView(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        public UserProfileSkeletonView() : base()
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

        private void Initialize()
        {
            // The skeleton is visible only while IsSkeleton is true; it needs the user tab's
            // view model as its DataContext.
            var set = this.CreateBindingSet<UserProfileSkeletonView, BaseUserTabViewModel<object>>();
            set.Bind(skeletonView).For(v => v.Hidden).To(x => x.IsSkeleton).WithConversion(new BoolInvertionConverter());
            set.Apply();
        }

        [Outlet]
        NSView skeletonView { get; set; }
    }
}
