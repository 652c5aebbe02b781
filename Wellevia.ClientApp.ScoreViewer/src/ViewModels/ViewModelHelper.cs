using System.Collections.Generic;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The symbol palettes' colours: the hex code of each named colour, the name of a picked
    /// colour, and the palette entry marked selected.
    /// </summary>
    public static class ViewModelHelper
    {
        private static readonly string[] PaletteHexCodes =
        {
            "#000000", "#2E30FF", "#30FF00", "#FF18FF", "#FF3034", "#00E2DB", "#FF8700", "#FFFF00", "#712E00"
        };

        public static string ToHex(KdaColor color) => PaletteHexCodes[(int)color];

        public static string ToHex(PresetSymbolColor color) => PaletteHexCodes[(int)color];

        public static KdaColor ConvertColorToKdaColor(Color color) => (KdaColor)IndexOf(color);

        public static PresetSymbolColor ConvertColorToPresetSymbolColor(Color color) => (PresetSymbolColor)IndexOf(color);

        /// <summary>
        /// Marks the entry at the index selected and every other one not; an index outside the
        /// list marks none.
        /// </summary>
        public static void SetSelectedColorProperty(IList<ColorPickerItemViewModel> colors, int index)
        {
            for (var i = 0; i < colors.Count; i++)
                colors[i].IsSelected = i == index;
        }

        /// <summary>
        /// The palette entry nearest to the colour.
        /// </summary>
        private static int IndexOf(Color color)
        {
            var best = 0;
            var bestDistance = double.MaxValue;
            for (var i = 0; i < PaletteHexCodes.Length; i++)
            {
                var entry = Color.FromHex(PaletteHexCodes[i]);
                var distance = (entry.R - color.R) * (entry.R - color.R) + (entry.G - color.G) * (entry.G - color.G) + (entry.B - color.B) * (entry.B - color.B);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return best;
        }
    }
}
