using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.BottomTabs.Search.SearchResults;
using Wellevia.ClientApp.ScoreViewer.Shared.Route;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.Utils
{
    public class ShareLinkParser : IUrlLinkParser
    {
        /// <summary>
        /// Maps a page key to a builder that turns query parameters into a NavLink.
        /// </summary>
        static Dictionary<string, Func<IDictionary<string, string>, NavLink>> _pages;
        static IDictionary<string, Func<Uri, IDictionary<string, string>>> _parsers;
    }
}
