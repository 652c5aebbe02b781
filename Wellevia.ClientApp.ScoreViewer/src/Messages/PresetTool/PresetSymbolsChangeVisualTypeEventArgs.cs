using System;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;

namespace Wellevia.ClientApp.ScoreViewer.Messages.PresetTool
{
    /// <summary>
    /// What changed in the look of the listed preset symbols.
    /// </summary>
    public class PresetSymbolsChangeVisualTypeEventArgs : EventArgs
    {
        public PresetSymbolsChangeVisualTypeEventArgs(PresetSymbolChangeType changeType, object changeValue)
        {
            ChangeType = changeType;
        }

        public PresetSymbolChangeType ChangeType { get; }
    }
}
