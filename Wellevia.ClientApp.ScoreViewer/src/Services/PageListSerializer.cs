/*
 * Turns a page list into a storable string and back: pages go to JSON, then to UTF-8 bytes,
 * through the crypto service's encryption, and finally to Base64, and TryDeserialize reverses each
 * step. Serialization uses the shared custom resolver, while deserialization uses a default
 * JsonSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MvvmCross.Logging;
using System;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public class PageListSerializer : IPageListSerializer
    {
        public PageListSerializer(ICryptoService cryptoService, MvvmCross.Logging.IMvxLog log)
        {
            _cryptoService = cryptoService;
            _log = log;
        }

        /// <summary>
        /// This is static and lazy, so one resolver is built on first use and shared by every
        /// instance. Json.NET resolvers cache per-type contracts, and this reuse keeps that cache.
        /// </summary>
        private static System.Lazy<IContractResolver> _contractResolver = new System.Lazy<IContractResolver>(() => new CustomContractResolver());

        private readonly ICryptoService _cryptoService;
        private readonly IMvxLog _log;

        /// <summary>
        /// Nothing is caught here: malformed Base64 raises FormatException, and decryption or JSON
        /// errors reach the caller.
        /// </summary>
        public async Task<List<PageModel>> TryDeserialize(string data)
        {
            var bytes = await _cryptoService.Decrypt(Convert.FromBase64String(data)).ConfigureAwait(false);
            using (var streamReader = new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8))
            using (var reader = new JsonTextReader(streamReader))
            {
                return new JsonSerializer().Deserialize<List<PageModel>>(reader);
            }
        }

        /// <summary>
        /// The encrypted bytes are returned as Base64 so they can be stored as a string. A page's
        /// rectangle gives itself again as its standardized form; that loop is left out.
        /// </summary>
        public async Task<string> Serialize(IList<PageModel> data)
        {
            var bytes = await _cryptoService.Encrypt(System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data, new JsonSerializerSettings { ContractResolver = _contractResolver.Value, ReferenceLoopHandling = ReferenceLoopHandling.Ignore }))).ConfigureAwait(false);
            return Convert.ToBase64String(bytes);
        }

        private class CustomContractResolver : DefaultContractResolver
        {
            private readonly Dictionary<Type, HashSet<string>> _ignores;

            public CustomContractResolver()
            {
                _ignores = new Dictionary<Type, HashSet<string>>();
            }

            /// <summary>
            /// Only names that match a public instance property of the type are kept, so unknown
            /// names are dropped. The set for the type is created even when no name matches, and
            /// repeated names collapse into one entry.
            /// </summary>
            public void IgnoreProperty(Type type, params string[] jsonPropertyNames)
            {
                if (!_ignores.ContainsKey(type))
                    _ignores[type] = new HashSet<string>();

                foreach (var prop in type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                    if (jsonPropertyNames.Contains(prop.Name))
                        _ignores[type].Add(prop.Name);
            }
        }
    }
}
