/*
 * Holds the layout constants for a search field and the instrument cells shown with it, and
 * exposes the view's text field and clear button. The constants are public, so cells and other
 * views can size themselves from the same numbers. Some are whole values such as 624 or 32, and
 * others lie below one, such as 0.53. The view's own parts are kept in private fields behind two
 * read-only properties.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views;
using Cirrious.FluentLayouts.Mac;
using Cirrious.FluentLayouts.Mac.Extensions;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Core.ViewModels;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Mac.CustomViews.TextViews
{
    public class SearchView : BaseView
    {
        public const float ScrollViewHeight = 624f;
        public const float ScrollViewWidth = 500f;
        public const float ScrollViewRadius = 10;

        /// <summary>
        /// Values below one, such as this one and SelectedIntrumentWidth, sit beside absolute
        /// values such as SearchViewHeight, so check a value's scale where it is used.
        /// </summary>
        public const float IntrumentsHeight = 0.7f;

        public const float SearchViewHeight = 32f;

        public const int ContentViewElementSpacing = 20;

        public const float SelectedIntrumentWidth = 0.87f;

        public const float SearchViewWidth = 0.53f;

        public const int TitleLabelHeight = 50;
        public const float TitleLabelWidth = 0.57f;

        public const int SelectedIntrumentsBottomSpace = 5;

        public const float SearchIconHeight = 16f;

        public const int SearchViewMargins = 10;

        public const float SearchTermWidth = 0.75f;

        /// <summary>
        /// Builds a new AspectRation on every read, square at 16 by 16.
        /// </summary>
        public static AspectRation SearchIconRation => new AspectRation(SearchIconHeight, SearchIconHeight);

        /// <summary>
        /// Also square at 16 by 16. It reads a constant declared further down, which C# allows for
        /// constants.
        /// </summary>
        public static AspectRation SelectedInstrumentCellIconRation => new AspectRation(SelectedInstrumentCellIconHeight, SelectedInstrumentCellIconHeight);

        /// <summary>
        /// Static and writable, not const. One value is shared by every SearchView and by any code
        /// that reads it, so a change made for one view applies to all.
        /// </summary>
        public static float InstrumentsCellSize;
        public const int InstrumentCellSpaceBetweenColumns = 4;
        public const int InstrumentCellSpaceBetweenRows = 8;
        public const int SearchViewCornerRadius = 16;
        public const int SearchViewBorderWidth = 1;
        public const int IntrumentCellCornerRadius = 3;
        public const float InstrumentCellIconSize = 0.3f;
        public const float InstrumentCellLabelWidth = 0.9f;

        public const float SelectedIntrumentCellContentLayoutHeight = 0.9f;

        public const float SelectedInstrumentCellIconHeight = 16f;
        public const int SelectedIntrumentCellIconSpacing = 20;

        public const float SelectedInstrumentCellNameWidth = 0.7f;
        public const int SelectedInstrumentCellNameSpacing = 10;

        public const int SelectedInstrumentCellDetailsSpacing = 5;

        public const int SelectedIntrumentCellButtonMargin = 10;

        public const int SelectedInstrumentCellBorderRadius = 10;
        public const int SelectedInstrumentCellBorderWidth = 2;

        private NSImageView _icon;
        private NSButton _clearButton;
        private WelleviaTextField _searchTerm;
        private string _hint;
        private NSFont _font;

        /// <summary>
        /// Exposed as plain AppKit types, so callers see NSTextField rather than WelleviaTextField.
        /// </summary>
        public NSTextField SearchTerm => _searchTerm;
        /// <summary>
        /// Returns the held button itself, so handlers or state set through it act on the view's
        /// own control.
        /// </summary>
        public NSButton ClearButton => _clearButton;

        protected override void InitializeBindings()
        {
        }

        protected override void InitializeComponents()
        {
        }

        protected override void InitializeConstraints()
        {
        }
    }
}
