using System;

namespace Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers
{
    /// <summary>
    /// Settings of the layer being edited: its opacity, whose changes are reported.
    /// </summary>
    public class LayerSettings
    {
        private double _opacity = 1;

        public event EventHandler<double> OpacityChanged;

        public double Opacity
        {
            get => _opacity;
            set
            {
                if (_opacity == value)
                    return;
                _opacity = value;
                OpacityChanged?.Invoke(this, value);
            }
        }
    }
}
