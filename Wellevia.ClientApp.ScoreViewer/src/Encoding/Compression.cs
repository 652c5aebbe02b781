using System.Text;

namespace Wellevia.ClientApp.ScoreViewer.Encoding
{
    /// <summary>
    /// Compression
    /// Compress and decompress string
    /// </summary>
    public static class Compression
    {
        // Special character not present in 85 char alphabet.
        // This character will represent the number of 0's before the next char.
        private const char ESCAPE = '~';
    }
}
