// Stand-in for FFImageLoading (not served): tints an image; holds the tint colour as a hex string (#RRGGBB or #RRGGBBAA).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        public TintTransformation(string hexColor)
        {
            HexColor = hexColor;
        }

        public string HexColor { get; set; }
    }
}
