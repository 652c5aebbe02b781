/*
 * Event data carrying one PresetSymbolModel, stored exactly as given, null included, behind a
 * getter-only property.
 */
using System;
using System.Runtime.CompilerServices;
using Wellevia.Platform.Contracts.Profiles;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  public class PresetSymbolSelectedEventArgs : EventArgs
  {
    private readonly PresetSymbolModel _newSymbol;

    public PresetSymbolSelectedEventArgs(PresetSymbolModel newSymbol)
    {
      _newSymbol = newSymbol;
    }

    public PresetSymbolModel NewSymbol => _newSymbol;
  }
}
