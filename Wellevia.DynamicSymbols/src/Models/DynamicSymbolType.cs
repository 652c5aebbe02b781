using System;

namespace Wellevia.DynamicSymbols.Models
{
    /// <summary>
    /// The kinds of marking a user can pick; callers test a selection with HasFlag, so each kind
    /// is its own bit and None is zero. Crescendo names a preset picture rather than a drawn
    /// shape, so Start has no symbol for it.
    /// </summary>
    [Flags]
    public enum DynamicSymbolType
    {
        None = 0,
        Bracket = 1 << 0,
        Arrow = 1 << 1,
        Line = 1 << 2,
        WhiteBox = 1 << 3,
        Slur = 1 << 4,
        Staff = 1 << 5,
        Loudness = 1 << 6,
        FreeBracket = 1 << 7,
        FreeSlur = 1 << 8,
        Crescendo = 1 << 9
    }
}
