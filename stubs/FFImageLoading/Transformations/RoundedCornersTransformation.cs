// Stand-in for FFImageLoading (not served): rounds an image's corners after a crop; holds the corner radii and crop ratios.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedCornersTransformation : ITransformation
    {
        public double RadiusX { get; set; }

        public double RadiusY { get; set; }

        /// <summary>Width to height ratio of the crop; 1 keeps the image's width.</summary>
        public double CropWidthRatio { get; set; } = 1d;

        public double CropHeightRatio { get; set; } = 1d;
    }
}
