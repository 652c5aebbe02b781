// Stand-in for FFImageLoading (not served): rounds an image's corners; holds the corner radius.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : ITransformation
    {
        public RoundedTransformation()
            : this(30d)
        {
        }

        public RoundedTransformation(double radius)
        {
            Radius = radius;
        }

        public double Radius { get; set; }
    }
}
