// Stand-in for MvvmCross's Color plugin on Mac (not served): a color as an NSColor.
using AppKit;

namespace MvvmCross.Plugin.Color.Platforms.Mac
{
    public static class MvxColorExtensions
    {
        public static NSColor ToNativeColor(this System.Drawing.Color color)
        {
            return NSColor.FromRgba(color.R, color.G, color.B, color.A);
        }
    }
}
