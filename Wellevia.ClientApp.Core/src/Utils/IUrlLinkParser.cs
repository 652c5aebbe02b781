/*
 * Turns URLs into app navigation links and parameter dictionaries, and builds share links and
 * paths; only GetNavLinkAsync is asynchronous.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Utils
{
    public interface IUrlLinkParser
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetSaveShareLink(string url, LinkType linkType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<NavLink> GetNavLinkAsync(string url);

        /// <summary>
        /// The key is optional; when it is left out, null is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IDictionary<string, string> GetParamsFromLink(string url, string key = null);

        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetSharePath(string key, string id);
    }
}
