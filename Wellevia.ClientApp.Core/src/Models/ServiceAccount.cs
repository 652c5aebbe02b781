/*
 * Pairs a settable id with a dictionary of string properties.
 */
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Models
{
    public class ServiceAccount
    {
        public ServiceAccount(string id)
        {
            Id = id;
        }

        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// The dictionary is created with the object and has no setter, so callers fill it in
        /// place.
        /// </summary>
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }
}
