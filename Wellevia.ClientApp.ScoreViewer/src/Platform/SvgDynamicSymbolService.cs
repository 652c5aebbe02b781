using System.Collections.Generic;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.ClientApp.ScoreViewer.Platform
{
    /// <summary>
    /// The menu icon of each dynamic symbol: the name of its SVG resource in this assembly, in the
    /// group of the menu it is listed under.
    /// </summary>
    public static class SvgDynamicSymbolService
    {
        private const string ResourcePrefix = "Wellevia.ClientApp.ScoreViewer.nkodaresources.DynamicSymbols.";

        public static Dictionary<DynamicSymbolType, string> DynamicSymbols { get; } = new Dictionary<DynamicSymbolType, string>
        {
            { DynamicSymbolType.Slur, ResourcePrefix + "Adagio.slur.svg" },
            { DynamicSymbolType.FreeSlur, ResourcePrefix + "Adagio.free_slur.svg" },
            { DynamicSymbolType.Arrow, ResourcePrefix + "Accent.arrow.svg" },
            { DynamicSymbolType.Loudness, ResourcePrefix + "Dynamics.loudness.svg" },
            { DynamicSymbolType.Bracket, ResourcePrefix + "Pedal.bracket.svg" },
            { DynamicSymbolType.FreeBracket, ResourcePrefix + "Pedal.free_bracket.svg" },
            { DynamicSymbolType.Line, ResourcePrefix + "Arpeggio.line.svg" },
            { DynamicSymbolType.Staff, ResourcePrefix + "Music.staff.svg" },
            { DynamicSymbolType.WhiteBox, ResourcePrefix + "Slash.white_box.svg" }
        };
    }
}
