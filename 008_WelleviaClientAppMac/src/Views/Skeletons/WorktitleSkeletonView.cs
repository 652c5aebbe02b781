using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Languages;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Utils;
using Wellevia.ClientApp.Mac.Views.Converters;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.Skeletons
{
    [Register("WorktitleSkeletonView")]
    public partial class WorktitleSkeletonView : CustomViewBase<WorktitleSkeletonView>
    {
        private void Initialize()
        {
            // While IsWorktitleLoading is true, the skeleton placeholder is shown, and it is
            // hidden once loading ends.
            var set = this.CreateBindingSet<WorktitleSkeletonView, WorktitleItemModel>();
            set.Bind(skeletonView).For(v => v.Hidden).To(x => x.IsWorktitleLoading).WithConversion(new BoolInverterInvertConverter());
            set.Apply();
        }
    }
}
