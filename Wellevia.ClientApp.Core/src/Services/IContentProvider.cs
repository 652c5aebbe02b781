/*
 * Content feed. Promo strip items and content strip links are fetched with cancellation, and a
 * single strip is fetched by id. Reset is offered to start over, and IsApplicationProfileLoaded
 * reports whether the application profile is loaded.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IContentProvider
    {
        bool IsApplicationProfileLoaded { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Reset();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<StripItemModel>> GetPromo(CancellationToken cancellationToken);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<ContentStripLinkModel>> GetContentStrips(CancellationToken cancellationToken);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<ContentStripModel> GetContentStrip(string id);
    }
}
