/*
 * A lasso processor that paints onto a Skia canvas from the current layer's draw elements and that
 * takes the score scale.
 */
using Wellevia.ClientApp.ScoreViewer.Models;
using SkiaSharp;
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
    public interface ILassoPenProcessor
    {
        bool LassoProcessed { get; }
        bool HasAnythingInside { get; }
        void PaintLasso(SKCanvas canvas, IEnumerable<DrawElement> currentLayerElements);
        void SetScoreScale(float scoreScale);
    }
}
