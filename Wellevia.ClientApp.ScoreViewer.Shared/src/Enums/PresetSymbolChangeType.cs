/*
 * Names what changed about a preset symbol, such as its color, size, selection, favorites or
 * presets.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Enums
 {
     public enum PresetSymbolChangeType
     {
         Color,

         Size,

         Deselection,

         Favorites,

         PointerOverClickArea,

         OneClickSelect,

         FromStartEnd,

         Presets
     }
 }
