using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register ("RibbonView")]
    partial class RibbonView
    {
        [Outlet]
        AppKit.NSImageView imgRibbon { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [Outlet]
        CustomAreaClickableTextField lblRibbon { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Outlet]
        ViewWithCommand viewCommand { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        [Outlet]
        AppKit.NSStackView viewContent { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets()
        {
            if (lblRibbon != null) {
                lblRibbon.Dispose ();
                lblRibbon = null;
            }
        }
    }
}
