// Stand-in for MvvmCross (not served): turns a color into the platform's color (implemented by
// the host platform).
using System.Drawing;

namespace MvvmCross.UI
{
    public interface IMvxNativeColor
    {
        object ToNative(Color color);
    }
}
