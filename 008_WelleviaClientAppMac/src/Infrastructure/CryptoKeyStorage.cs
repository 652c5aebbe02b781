using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.MacOSUtils;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// macOS implementation of ICryptoKeyStorage; it declares no members here.
    /// </summary>
    public class CryptoKeyStorage : ICryptoKeyStorage
    {
    }
}
