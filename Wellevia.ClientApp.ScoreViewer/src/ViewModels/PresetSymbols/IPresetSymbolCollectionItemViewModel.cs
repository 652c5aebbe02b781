/*
 * Describes one preset symbol as an item in a collection view. It carries read-only identity and
 * drawing data, settable looks and display flags, and commands that take an item as their
 * parameter to select it or drop it from favourites.
 */
using System.Runtime.CompilerServices;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
    public interface IPresetSymbolCollectionItemViewModel
    {
        string Id { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        string Description { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        bool IsFeatured { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        string SvgPath { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        string PresetSymbolCategoryRef { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The parameter has this same interface type, so one command instance can serve any item
        /// in the collection.
        /// </summary>
        IMvxCommand<IPresetSymbolCollectionItemViewModel> SelectItemCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        IMvxCommand<IPresetSymbolCollectionItemViewModel> RemoveFromFavoritesCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Selection and edit mode can be set from outside as well as changed through the commands.
        /// </summary>
        bool IsSelected { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        bool IsInEditMode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Size and Color are settable, so an item's look can change after it is created.
        /// </summary>
        double Size { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        Xamarin.Forms.Color Color { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        string Title { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        bool IsHighlighted { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The symbol as it is selected for placing: its id, path, colour and size.
        /// </summary>
        Wellevia.ClientApp.ScoreViewer.Shared.Models.PresetToolWindowSettings Item { get; }

        /// <summary>
        /// The item's selection state (selected, favourite).
        /// </summary>
        IPresetSymbolCollectionItemViewModel SelectedProperties { get; }

        /// <summary>
        /// Favourite status can be set directly, besides being cleared through
        /// RemoveFromFavoritesCommand.
        /// </summary>
        bool IsInFavorite { get; set; }
    }
}
