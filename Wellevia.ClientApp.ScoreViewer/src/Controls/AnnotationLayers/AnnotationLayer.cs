/*
 * Wraps a bookmark Layer as a row for a layer list. The constructor copies the layer's visibility,
 * temporary flag and name, and picks the tick icon, the show or hide icon and the background color
 * from its active and visible state. It also builds a page summary from the layer's plain
 * bookmarks. After that, the setters only store values; none of them calls back into the base
 * class.
 */
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    public class AnnotationLayer : BaseViewModel
    {
        /// <summary>
        /// Hex colors for the row background: the first for the active layer, the second for all
        /// others. The choice is made once, in the constructor.
        /// </summary>
        public const string ActiveBgCOLOR = "#d7d9db";
        public const string BgCOLOR = "#efefef";

        private readonly Layer _layer;

        private bool _isVisible;
        private bool _isActive;
        private string _name;
        private string _description;

        private bool _displayActiveTickIcon;
        private bool _displayShowIcon;
        private bool _displayHideIcon;
        private bool _isBookmarkLayer;
        private bool _editLayer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AnnotationLayer(Layer layer)
        {
            _layer = layer;
            _isBookmarkLayer = true;
            // IsActive itself stays false here; only the tick icon and the background follow
            // layer.IsActive.
            DisplayActiveTickIcon = layer.IsActive;
            // The show and hide icons are exclusive: a visible layer offers hide, a hidden one
            // offers show.
            DisplayShowIcon = !layer.IsVisible;
            DisplayHideIcon = layer.IsVisible;
            IsVisible = layer.IsVisible;
            IsTemporary = layer.IsTemporary;
            LayerBackGroundColor = layer.IsActive ? Color.FromHex(ActiveBgCOLOR) : Color.FromHex(BgCOLOR);

            Name = layer.Name;

            // With null or empty bookmarks, Description stays null.
            if (layer.Bookmarks != null && layer.Bookmarks.Any())
            {
                // Only BookMark-type marks count, deduplicated, in the order the layer holds them.
                // For marks on pages 3, 3 and 7 plus a RepeatStart on 9, the result is "Pages: 3,
                // 7".
                var pageNumbers = layer.Bookmarks
                    .Where(bm => bm.BookMarkType.CompareTo(BookMarkType.BookMark) == 0)
                    .Select(bm => bm.PageNumber).Distinct();
                var commaSeparatedPageNumbers = string.Join(", ", pageNumbers);

                // A single page gives the singular label. If no mark has the BookMark type, the
                // count is 0 and the text is "Pages: " with nothing after it.
                Description = pageNumbers.Count() == 1
                           ? $"Page: {commaSeparatedPageNumbers}"
                           : $"Pages: {commaSeparatedPageNumbers}";
            }
        }

        /// <summary>
        /// Read live from the wrapped layer, whereas the other properties are copies taken at
        /// construction.
        /// </summary>
        public string LayerId => _layer.Id;
        public Color LayerBackGroundColor { get; set; }
        public Color IconTintColor { get; set; }
        public string Name { get => _name; set => _name = value; }
        public string Description { get => _description; set => _description = value; }
        public bool IsVisible { get => _isVisible; set => _isVisible = value; }
        public bool IsActive { get => _isActive; set => _isActive = value; }
        public bool DisplayActiveTickIcon { get => _displayActiveTickIcon; set => _displayActiveTickIcon = value; }
        public bool DisplayShowIcon { get => _displayShowIcon; set => _displayShowIcon = value; }
        public bool DisplayHideIcon { get => _displayHideIcon; set => _displayHideIcon = value; }
        public bool IsBookmarkLayer { get => _isBookmarkLayer; set => _isBookmarkLayer = value; }
        public bool IsTemporary { get; internal set; }
        /// <summary>
        /// Active only until another layer is chosen (a layer picked for a moment, not selected).
        /// </summary>
        public bool IsTemporaryActive { get; set; }
    }
}
