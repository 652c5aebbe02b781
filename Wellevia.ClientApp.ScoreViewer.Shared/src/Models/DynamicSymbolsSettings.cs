/*
 * Stores the chosen colour, symbol type and size for dynamic symbols, along with Entity's string
 * key and tracking fields.
 */
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    public class DynamicSymbolsSettings : Entity
    {
        public string Color { get; set; }

        public DynamicSymbolType SelectedSymbolType { get; set; }

        public int Size { get; set; }
    }
}
