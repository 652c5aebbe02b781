// Stand-in for FFImageLoading (not served): blurs an image; holds its blur radius.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class BlurredTransformation : ITransformation
    {
        public BlurredTransformation()
            : this(20d)
        {
        }

        public BlurredTransformation(double radius)
        {
            Radius = radius;
        }

        public double Radius { get; set; }
    }
}
