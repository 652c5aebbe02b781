/*
 * Opens a URI, given as a string, in a web browser.
 */
namespace Wellevia.ClientApp.Core.Services
{
    public interface IWebBrowserService
    {
        void OpenUri(string uri);

    }
}
