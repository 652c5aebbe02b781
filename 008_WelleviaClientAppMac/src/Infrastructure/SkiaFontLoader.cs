using Foundation;
using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.Platform.Contracts.ScoreFile;
using SkiaSharp;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Contains no members of its own.
    /// </summary>
    public class SkiaFontLoader : ISkiaFontLoader
    {
    }
}
