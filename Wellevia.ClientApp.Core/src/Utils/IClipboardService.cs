/*
 * Clipboard text access: setting and getting text are asynchronous, while checking whether text is
 * present is a synchronous call.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Utils
{
    public interface IClipboardService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task SetTextAsync(string text);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ClipboardHasText();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<string> GetTextAsync();
    }
}
