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
    [Register("ArtistSkeletonView")]
    public partial class ArtistSkeletonView : CustomViewBase<ArtistSkeletonView> 
    {
        private void Initialize()
        {
            // The skeleton is visible only while IsWorksHeaderLoading is true; it needs an
            // ArtistItemModel as its DataContext.
            var set = this.CreateBindingSet<ArtistSkeletonView, ArtistItemModel>();
            set.Bind(skeletonView).For(v => v.Hidden).To(x => x.IsWorksHeaderLoading).WithConversion(new BoolInverterInvertConverter());
            set.Apply();
        }
    }
}
