using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The entry a text annotation is typed in, over the score.
    /// </summary>
    public class TextEntry : Entry
    {
        private string _committedText = string.Empty;

        /// <summary>
        /// Whether nothing was typed.
        /// </summary>
        public bool IsNil => string.IsNullOrEmpty(Text);

        public bool IsEditingMode { get; set; }

        /// <summary>
        /// Whether the entry still works out the bounds of its text.
        /// </summary>
        public bool IsBoundsCalculationProcessing { get; set; }

        /// <summary>
        /// The size of the text.
        /// </summary>
        public double TextSize
        {
            get => FontSize;
            set => FontSize = value;
        }

        /// <summary>
        /// Whether the text was changed since it was last committed.
        /// </summary>
        public bool HasEditedNotice() => (Text ?? string.Empty) != _committedText;

        public void Commit() => _committedText = Text ?? string.Empty;
    }
}
