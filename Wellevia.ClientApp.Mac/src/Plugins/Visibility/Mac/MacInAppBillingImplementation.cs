using MvvmCross.Converters;
using MvvmCross.Plugin.Visibility;

namespace Wellevia.ClientApp.Mac.Plugins.Visibility.Mac
{
    /// <summary>
    /// Both converters use MvvmCross's base visibility mapping unchanged; the second one inverts
    /// it.
    /// </summary>
    public class MacVisibilityConverter : MvxVisibilityValueConverter
    {
    }

    public class MacVisibilityInvertedConverter : MvxInvertedVisibilityValueConverter
    {
    }

    public partial class MvxMacVisibility : MvvmCross.UI.IMvxNativeVisibility
    {
        /// <summary>
        /// Mac views show or hide through NSView.Hidden, so the native value is that flag.
        /// </summary>
        public object ToNative(MvvmCross.UI.MvxVisibility visibility) => visibility != MvvmCross.UI.MvxVisibility.Visible;
    }
}
