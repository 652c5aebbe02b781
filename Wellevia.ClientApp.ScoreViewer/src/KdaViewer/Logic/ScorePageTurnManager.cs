namespace KdaViewer.Logic
{
    /// <summary>
    /// Turns the score's pages from its page-turn buttons.
    /// </summary>
    public class ScorePageTurnManager
    {
        /// <summary>
        /// The page-turn button, and the side of the page it turns to: back is 0, forward 1.
        /// </summary>
        public enum ArrowButton
        {
            Back,
            Forward
        }
    }
}
