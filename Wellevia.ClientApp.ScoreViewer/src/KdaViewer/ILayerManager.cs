/*
 * Exposes the layers and lets callers add a layer or delete one, either by layer object or by id.
 */
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using System.Collections.Generic;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    public interface ILayerManager
    {
        IEnumerable<Layer> Layers { get; }
        void AddLayer(Layer layer);
        bool DeleteLayer(Layer layer);
        void DeleteLayer(string layerId);
    }
}
