/*
 * Exposes the platform's font family name as a read-only value.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public interface IPlatformConstants
    {
        string FontFamily { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
