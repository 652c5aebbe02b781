/*
 * Records a print demand for one item, given its id, its work title and its link type, and reports
 * the outcome as a bool.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    public interface IPrintDemandService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> CreateDemand(string itemId, string worktitleTitle, LinkType linkType);
    }
}
