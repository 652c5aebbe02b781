using System.Collections.Generic;
using KdaViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Helpers
{
    /// <summary>
    /// What a score page is made of.
    /// </summary>
    public static class HelperMethods
    {
        /// <summary>
        /// The main frames of a page, each with the id its content is fetched and cached under. A
        /// score page's data opens with one main frame, the page itself (the main model the KDA
        /// reader reads first), so a page gives one frame, and a page without an id none.
        /// </summary>
        public static IEnumerable<(PageModel Page, string InstrumentId)> ReadMainFrameFromKda(PageModel page)
        {
            var id = page?.PageId ?? page?.Id;
            if (!string.IsNullOrEmpty(id))
            {
                yield return (page, id);
            }
        }
    }
}
