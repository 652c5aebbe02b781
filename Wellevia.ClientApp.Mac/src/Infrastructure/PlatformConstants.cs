/*
 * macOS platform constants; FontFamily is never assigned, so it reads null.
 */
using Wellevia.ClientApp.ScoreViewer.Utils;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class PlatformConstants : IPlatformConstants
    {
        public string FontFamily { get; }
    }
}
