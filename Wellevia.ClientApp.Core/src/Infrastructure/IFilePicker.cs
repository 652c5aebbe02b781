/*
 * Picks a file matching the given type strings and returns the result asynchronously.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IFilePicker
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<FilePickResult> Pick(string[] fileType);
    }
}
