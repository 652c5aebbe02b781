// Stand-in for FFImageLoading (not served): a transformation applied to a loaded image.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
