using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Utils
{
    public static class SharedToNavLinkHelper
    {
        /// <summary>
        /// Scheme of app-specific links. Links with the "https" scheme are universal links.
        /// </summary>
        private const string CustomSchemaKey = "wellevia";
        private const string UniversalLinksShemaKey = "https";

        static IDictionary<string, IUrlLinkParser> _parsers;
    }
}
