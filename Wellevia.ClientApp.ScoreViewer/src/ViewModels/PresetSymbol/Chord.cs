namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbol
{
    /// <summary>
    /// A symbol chosen to be placed, made from a preset symbol.
    /// </summary>
    public class Chord
    {
        public Chord(ChordSource source)
        {
            Source = source;
        }

        public ChordSource Source { get; }
    }
}
