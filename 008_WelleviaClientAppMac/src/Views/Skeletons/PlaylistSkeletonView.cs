using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Languages;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Utils;
using Wellevia.ClientApp.Mac.Views.Converters;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Core.ViewModels;
using static Wellevia.ClientApp.Mac.Utils.UIKitConstants;

namespace Wellevia.ClientApp.Mac.Views.Skeletons
{
    [Register("PlaylistSkeletonView")]
    public partial class PlaylistSkeletonView : CustomViewBase<PlaylistSkeletonView>
    {
        private void Initialize()
        {
            // The skeleton is visible only while IsPlaylistLoading is true; it needs a
            // PlaylistItemModel as its DataContext.
            var set = this.CreateBindingSet<PlaylistSkeletonView, PlaylistItemModel>();
            set.Bind(skeletonView).For(v => v.Hidden).To(x => x.IsPlaylistLoading).WithConversion(new BoolInverterInvertConverter());
            set.Apply();
        }
    }
}
