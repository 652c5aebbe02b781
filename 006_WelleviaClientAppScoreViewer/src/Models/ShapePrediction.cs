namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class ShapePrediction : ShapeResponse
    {
        private double _confidence;

        /// <summary>
        /// Only the confidence is stored here; nothing from the shapeResponse argument is carried
        /// onto this instance.
        /// </summary>
        public ShapePrediction(ShapeResponse shapeResponse, double confidence)
        {
            _confidence = confidence;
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
