/*
 * A SkiaSharp OpenGL view whose render loop is switched on at construction, so it keeps redrawing.
 */
using KdaViewer;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    public class GPUCanvasView : SKGLView
    {
        public GPUCanvasView() : base()
        {
            HasRenderLoop = true;
        }
    }
}
