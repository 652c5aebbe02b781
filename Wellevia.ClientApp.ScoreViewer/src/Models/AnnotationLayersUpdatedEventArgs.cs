using System;
using System.Collections.Generic;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// Sent when the set of annotation layers or the active layer changes.
    /// </summary>
    public class AnnotationLayersUpdatedEventArgs : EventArgs
    {
        public AnnotationLayersUpdatedEventArgs()
        {
        }

        public AnnotationLayersUpdatedEventArgs(AnnotationLayerUpdateAction type)
        {
            Type = type;
        }

        /// <summary>
        /// What changed on the layers.
        /// </summary>
        public AnnotationLayerUpdateAction Type { get; }

        /// <summary>
        /// The layer the update is about.
        /// </summary>
        public LayerDto UpdatedLayer { set; get; }

        public LayerDto ActiveLayer { set; get; }
        public List<LayerDto> Layers { set; get; }
    }
}
