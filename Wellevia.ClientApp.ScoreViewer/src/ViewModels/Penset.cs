using System;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels
{
    /// <summary>
    /// The pen in use: which of the palette's sizes it has; a change is reported.
    /// </summary>
    public class Penset
    {
        public Penset(PenSizeSelections penSizeSelections)
        {
            PenSizeSelections = penSizeSelections;
        }

        public event EventHandler PenSizeChanged;

        public PenSizeSelections PenSizeSelections { get; }

        public int CurrentPenSizeIndex
        {
            get => PenSizeSelections.CurrentIndex;
            set
            {
                PenSizeSelections.CurrentIndex = Math.Max(0, Math.Min(PenSizeSelections.Items.Count - 1, value));
                PenSizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
