using System.IO;
using Foundation;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Utils;
using SkiaSharp;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Loads the platform's font family for Skia drawing: the bundled font file when there is
    /// one, else the installed family.
    /// </summary>
    public class SkiaFontLoader : ISkiaFontLoader
    {
        public SKTypeface LoadTypeFace()
        {
            var fontFamily = Mvx.IoCProvider.Resolve<IPlatformConstants>().FontFamily;
            var path = fontFamily == null ? null : NSBundle.MainBundle.PathForResource(fontFamily, "ttf");
            return path != null && File.Exists(path) ? SKTypeface.FromFile(path) : SKTypeface.FromFamilyName(fontFamily);
        }
    }
}
