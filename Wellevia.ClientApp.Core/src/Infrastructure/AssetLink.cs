/*
 * Holds a single URL string that can be changed after construction.
 */
using System.Diagnostics.CodeAnalysis;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    [ExcludeFromCodeCoverage]
    public class AssetLink
    {
        public AssetLink(string url) { Url = url; }
        public string Url { get; set; }
    }
}
