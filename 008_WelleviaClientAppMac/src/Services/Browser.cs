using Wellevia.ClientApp.Core.Services.Essentials;

namespace Wellevia.ClientApp.Mac.Services
{
    /// <summary>
    /// macOS implementation of IBrowser; it declares no members of its own.
    /// </summary>
    internal class Browser : IBrowser
    {
    }
}
