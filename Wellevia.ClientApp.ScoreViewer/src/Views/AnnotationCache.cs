using System;
using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Rendering;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The annotations of the pages in view, read from the store.
    /// </summary>
    public class AnnotationCache
    {
        private readonly Func<AnnotationCanvas> _annotationCanvas;

        public AnnotationCache(Func<AnnotationCanvas> annotationCanvas)
        {
            _annotationCanvas = annotationCanvas;
        }

        /// <summary>
        /// The annotations kept while a temporary layer is shown (an import, for one), by page.
        /// </summary>
        public IDictionary<int, object> TemporaryAnnotationCache { get; } = new Dictionary<int, object>();

        /// <summary>
        /// Reads the annotations of the pages (again, with reload) and draws them; activeLayerId,
        /// when given, becomes the layer drawn on, for now only when temporary.
        /// </summary>
        public void LoadPages(IEnumerable<int> pages, bool reload, bool temporary, string activeLayerId)
        {
            var canvas = _annotationCanvas();
            if (canvas == null)
                return;
            if (activeLayerId != null)
                canvas.AnnotationManager.SetCurrentLayer(activeLayerId, temporary);
            var pageNumbers = pages?.ToList() ?? new List<int>();
            if (reload && pageNumbers.Count > 0)
                _ = canvas.LoadPages(pageNumbers);
            else
                canvas.Render();
        }
    }
}
