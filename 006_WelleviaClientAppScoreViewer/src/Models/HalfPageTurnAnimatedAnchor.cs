using System;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class HalfPageTurnAnimatedAnchor
    {
        /// <summary>
        /// Opacity runs on a 0–100 scale, not 0–1.
        /// </summary>
        public const float FullOpacityValue = 100;

        public string AnimationId { set; get; }
        public float Position { set; get; }
        public float Opacity { set; get; }
        public bool ShouldBeVisible { set; get; }
        /// <summary>
        /// Called with AnimationId to remove the animation once it has finished.
        /// </summary>
        public Action<string> CleanUpAnimation { set; get; }
    }
}
