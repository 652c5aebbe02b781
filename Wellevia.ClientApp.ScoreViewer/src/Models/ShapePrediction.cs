namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class ShapePrediction : ShapeResponse
    {
        private double _confidence;

        /// <summary>
        /// The shape the service answered with, and how sure it is.
        /// </summary>
        public ShapePrediction(ShapeResponse shapeResponse, double confidence)
        {
            _confidence = confidence;
            ShapeId = shapeResponse?.ShapeId ?? 0;
            SvgData = shapeResponse?.SvgData;
        }

        /// <summary>
        /// The text shown for the shape.
        /// </summary>
        public string AltText { get; set; }

        public double Confidence
        {
            set => _confidence = value;
        }
    }
}
