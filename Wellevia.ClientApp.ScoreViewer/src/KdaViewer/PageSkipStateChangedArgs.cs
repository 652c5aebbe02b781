using System;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    /// <summary>
    /// A page was marked to be skipped, or unmarked.
    /// </summary>
    public class PageSkipStateChangedArgs : EventArgs
    {
        public PageSkipStateChangedArgs(int page, bool isSkipped)
        {
            Page = page;
            IsSkipped = isSkipped;
        }

        public int Page { get; }

        public bool IsSkipped { get; }
    }
}
