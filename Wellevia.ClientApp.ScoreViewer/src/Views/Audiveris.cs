using System;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// How the score is shown to read it: the background style (comfort reading) of every score
    /// view.
    /// </summary>
    public class Audiveris
    {
        private static readonly Audiveris Instance = new Audiveris();
        private int _backgroundStyle;

        public static Audiveris GetInstance() => Instance;

        public event EventHandler BackgroundStyleChanged;

        public int BackgroundStyle
        {
            get => _backgroundStyle;
            set
            {
                if (_backgroundStyle == value)
                    return;
                _backgroundStyle = value;
                BackgroundStyleChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
