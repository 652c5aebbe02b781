// Stand-in for FFImageLoading (not served): crops an image to a circle; holds its crop ratios.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        /// <summary>Width to height ratio of the crop; 1 keeps a square.</summary>
        public double CropWidthRatio { get; set; } = 1d;

        public double CropHeightRatio { get; set; } = 1d;
    }
}
