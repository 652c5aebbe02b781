/*
 * Declares three ways to build a KdaStoreItem: from a navigation link plus viewer settings, from
 * an instrument edition model, or from an existing StoreItem. Each overload returns the item
 * synchronously.
 */
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Music;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Factory
{
    public interface IKdaStoreItemFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        KdaStoreItem Create(NavLink parameter, KdaSettings settings);

        [MethodImpl(MethodImplOptions.NoInlining)]
        KdaStoreItem Create(InstrumentEditionModel instrumentEditionModel);

        KdaStoreItem Create(StoreItem storeItem);
    }
}
