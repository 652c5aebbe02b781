/*
 * Supplies the score loading placeholder image as raw bytes.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IImageDataProvider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        byte[] LoadScoreLoadingPlaceholder();
    }
}
