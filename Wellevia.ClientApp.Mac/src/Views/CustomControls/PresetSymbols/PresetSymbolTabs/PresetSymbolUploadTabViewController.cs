/*
 * A plain MvvmCross view controller for the upload tab, which loads its interface from the nib of
 * the same name in the main bundle and adds nothing else.
 */
using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Views;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.PresetSymbolTabs
{
    [Register("PresetSymbolUploadTabViewController")]
    public class PresetSymbolUploadTabViewController : MvxViewController
    {
        public PresetSymbolUploadTabViewController() : base("PresetSymbolUploadTabViewController", NSBundle.MainBundle)
        {
        }
    }
}
