/*
 * Holds the request for shape prediction: the stroke as a shape string, the number of top results
 * wanted, and an RLE flag. Refit's AliasAs attributes set the field names that are sent.
 */
using Refit;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
    public class ShapeRequest
    {
        private string _shapeString;
        private int _topResult;
        private bool _isRleEncoded;

        [AliasAs("shapeString")]
        public string ShapeString
        {
            get => _shapeString;
            set => _shapeString = value;
        }

        [AliasAs("topResult")]
        public int TopResult
        {
            get => _topResult;
            set => _topResult = value;
        }

        [AliasAs("IsRLEEncoded")]
        public bool IsRleEncoded
        {
            get => _isRleEncoded;
            set => _isRleEncoded = value;
        }
    }
}
