using KdaViewer.Models;
using SkiaSharp.Views.Forms;

namespace KdaViewer
{
    /// <summary>
    /// A page of the score view: the page, and the canvas its annotations are drawn on.
    /// </summary>
    public class KdaPageView
    {
        public KdaPageView(PageModel pageModel, SKCanvasView currentAnnotation)
        {
            PageModel = pageModel;
            CurrentAnnotation = currentAnnotation;
        }

        public PageModel PageModel { get; }

        public SKCanvasView CurrentAnnotation { get; }
    }
}
