/*
 * The paint event carries GL surface arguments and the size event carries the new SKSize. A
 * settable render-loop flag and a render request sit beside them.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;

namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
    /// <summary>
    /// Abstracts SKCanvasView and SKGLView
    /// </summary>
    public interface IRenderingSurfaceProvider
    {        
        event EventHandler<SKPaintGLSurfaceEventArgs> OnPaintRequested;
        event EventHandler<SKSize> OnSurfaceSizeChanged;

        bool HasRenderLoop { get; set; }
        SKSize CanvasSize { get; }

        void RequestRendering();        
    }
}
