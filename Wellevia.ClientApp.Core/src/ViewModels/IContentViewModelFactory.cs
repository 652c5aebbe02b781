/*
 * Builds item and strip view models from platform content models; each overload also takes the
 * navigation service.
 */
using System.Runtime.CompilerServices;

using MvvmCross.Navigation;

using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface IContentViewModelFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        ContentItemViewModel Create(
            ItemModel stripItemModel,
            IMvxNavigationService navigationService);

        /// <summary>
        /// Same as the overload above, but with a ContentStripModel passed beside the item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ContentItemViewModel Create(
            ItemModel stripItemModel,
            ContentStripModel contentStripModel,
            IMvxNavigationService navigationService);

        [MethodImpl(MethodImplOptions.NoInlining)]
        ContentStripViewModel Create(
            ContentStripLinkModel contentStripLinkModel,
            IMvxNavigationService navigationService);

        /// <summary>
        /// A strip can come from a link model or a bundle model, and both yield a
        /// ContentStripViewModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ContentStripViewModel Create(
            ContentStripBundleModel contentStripBudnleModel,
            IMvxNavigationService navigationService);
    }
}
