/*
 * Shapes the result of a filter lookup: a list of items, each an Id with display text, tagged with
 * the user's language. Both classes are sealed data holders with no checks on their values.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Wellevia.Platform.Contracts
{
    public sealed class FilterInstrumentItem
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _displayText;

        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get => _id; [MethodImpl(MethodImplOptions.NoInlining)] set => _id = value; }

        public string DisplayText { [MethodImpl(MethodImplOptions.NoInlining)] get => _displayText; [MethodImpl(MethodImplOptions.NoInlining)] set => _displayText = value; }
    }

    public sealed class FilterInstrumentResult
    {
        /// <summary>
        /// Empty is one shared instance with null UserLanguage and null Items; its setters stay
        /// public, so writing to it changes what every user of Empty sees.
        /// </summary>
        public static readonly FilterInstrumentResult Empty = new FilterInstrumentResult();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _userLanguage;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<FilterInstrumentItem> _items;

        [JsonProperty("UserLanguage")]
        public string UserLanguage { [MethodImpl(MethodImplOptions.NoInlining)] get => _userLanguage; [MethodImpl(MethodImplOptions.NoInlining)] set => _userLanguage = value; }

        /// <summary>
        /// Items returns the stored list itself, so edits through it change the result.
        /// </summary>
        [JsonProperty("Items")]
        public List<FilterInstrumentItem> Items { [MethodImpl(MethodImplOptions.NoInlining)] get => _items; [MethodImpl(MethodImplOptions.NoInlining)] set => _items = value; }
    }
}
