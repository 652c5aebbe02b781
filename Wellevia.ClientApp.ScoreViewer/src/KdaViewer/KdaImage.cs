/*
 * An Image subclass whose constructor ignores the given width and height, and whose PageNumber and
 * IsMusicPage setters keep no value, so it acts as a plain Xamarin.Forms Image.
 */
using System.Runtime.CompilerServices;
using KdaViewer;
using Xamarin.Forms;

namespace KdaViewer
{
    public class KdaImage : Xamarin.Forms.Image
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KdaImage(double width, double height)
        {
        }

        public int PageNumber { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public bool IsMusicPage {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }
}
