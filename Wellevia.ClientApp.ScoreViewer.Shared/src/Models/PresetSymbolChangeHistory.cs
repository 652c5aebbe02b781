/*
 * Records each change to the preset symbols' look as a type and value pair, in call order and with
 * repeats kept, and exposes the live list read-only; nothing ever removes an entry.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// The changes made to the preset symbols' look, oldest first.
    /// </summary>
    public class PresetSymbolChangeHistory
    {
        private readonly List<KeyValuePair<PresetSymbolChangeType, object>> _changes = new List<KeyValuePair<PresetSymbolChangeType, object>>();

        public IReadOnlyList<KeyValuePair<PresetSymbolChangeType, object>> Changes => _changes;

        public void SymbolChanged(PresetSymbolChangeType changeType, object changeValue)
        {
            _changes.Add(new KeyValuePair<PresetSymbolChangeType, object>(changeType, changeValue));
        }
    }
}
