using System;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// Names the layer a modify action applies to.
    /// </summary>
    public class OnModifyLayerEventArgs : EventArgs
    {
        public AnnotationLayer Layer { set; get; }

        /// <summary>
        /// What the user chose to change on the layer.
        /// </summary>
        public AnnotationLayerUpdateAction UserAction { set; get; }
    }
}
