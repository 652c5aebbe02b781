/*
 * Forwards text reads, text writes and the has-text check to the Xamarin.Essentials Clipboard,
 * behind IClipboardService.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.Utils
{
    public class ClipboardService : IClipboardService
    {
        public async Task<string> GetTextAsync()
        {
            return await Clipboard.GetTextAsync();
        }

        public bool ClipboardHasText()
        {
            return Clipboard.HasText;
        }

        public async Task SetTextAsync(string text)
        {
            await Clipboard.SetTextAsync(text);
        }
    }
}
