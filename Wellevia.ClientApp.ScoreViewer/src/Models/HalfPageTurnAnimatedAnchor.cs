using System;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class HalfPageTurnAnimatedAnchor
    {
        /// <summary>
        /// Opacity runs on a 0–100 scale, not 0–1.
        /// </summary>
        public const float FullOpacityValue = 100;

        /// <summary>
        /// An anchor at the offset position of the content, on the half the side gives: 0 the half
        /// turned back to, 1 the half turned forward to.
        /// </summary>
        public HalfPageTurnAnimatedAnchor(float position, int side)
        {
            Position = position;
            Side = (global::KdaViewer.Logic.ScorePageTurnManager.ArrowButton)side;
        }

        public string AnimationId { set; get; }
        public float Position { set; get; }
        public float Opacity { set; get; }
        public bool ShouldBeVisible { set; get; }
        public global::KdaViewer.Logic.ScorePageTurnManager.ArrowButton Side { set; get; }
        /// <summary>
        /// Called with AnimationId to remove the animation once it has finished.
        /// </summary>
        public Action<string> CleanUpAnimation { set; get; }
    }
}
