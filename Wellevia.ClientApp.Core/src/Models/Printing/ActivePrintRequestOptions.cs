/*
 * Pair of work title and edition references for a print request.
 */
namespace Wellevia.ClientApp.Core.Models.Printing
{
    internal struct ActivePrintRequestOptions
    {
        internal string worktitleRef;
        internal string editionRef;
    }
}
