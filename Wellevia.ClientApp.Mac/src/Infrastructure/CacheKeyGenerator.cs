using System;
using System.Security.Cryptography;
using System.Text;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// macOS implementation of ICacheKeyGenerator: the key of a source is the hex SHA-256 of it,
    /// usable as a file name.
    /// </summary>
    public class CacheKeyGenerator : ICacheKeyGenerator
    {
        public string Get(string source)
            => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(source ?? string.Empty))).ToLowerInvariant();
    }
}
