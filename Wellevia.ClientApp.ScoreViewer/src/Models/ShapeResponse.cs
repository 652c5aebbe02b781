/*
 * Holds one shape from the shape service, with its id and SVG path, which shape predictions copy
 * when suggesting shapes for a stroke.
 */
namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class ShapeResponse
    {
        private int _shapeId;
        private string _shapeVector;

        /// <summary>
        /// Predictions name shapes by this id.
        /// </summary>
        public int ShapeId
        {
            get => _shapeId;
            set => _shapeId = value;
        }

        public string ShapeVector
        {
            set => _shapeVector = value;
        }

        /// <summary>
        /// The shape as an SVG path.
        /// </summary>
        public string SvgData { get; set; }
    }
}
