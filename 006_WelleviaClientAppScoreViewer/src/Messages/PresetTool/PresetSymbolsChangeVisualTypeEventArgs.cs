using System;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;

namespace Wellevia.ClientApp.ScoreViewer.Messages.PresetTool
{
    /// <summary>
    /// What changed in the look of the listed preset symbols, and its new value.
    /// </summary>
    public class PresetSymbolsChangeVisualTypeEventArgs : EventArgs
    {
        public PresetSymbolsChangeVisualTypeEventArgs(PresetSymbolChangeType changeType, object changeValue)
        {
            ChangeType = changeType;
            ChangeValue = changeValue;
        }

        public PresetSymbolChangeType ChangeType { get; }

        public object ChangeValue { get; }
    }
}
