/*
 * One static, reassignable dictionary maps each DynamicSymbolType to a string. The static
 * constructor runs before the dictionary is first used.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.DynamicSymbols.Models;

namespace Wellevia.ClientApp.ScoreViewer.Controls.DynamicSymbols.Files
{
  internal class DynamicSymbolsHelper
  {
    internal static Dictionary<DynamicSymbolType, string> SortedDynamicSymbolDictionary;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static DynamicSymbolsHelper() { }
  }
}
