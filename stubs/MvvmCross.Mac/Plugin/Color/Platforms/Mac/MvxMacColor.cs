// Stand-in for MvvmCross's Color plugin on Mac (not served): the color converters' values become
// NSColors.
using MvvmCross.UI;

namespace MvvmCross.Plugin.Color.Platforms.Mac
{
    public class MvxMacColor : IMvxNativeColor
    {
        public object ToNative(System.Drawing.Color color)
        {
            return color.ToNativeColor();
        }
    }
}
