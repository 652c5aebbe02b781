/*
 * Scroll arguments for the page list that pass the x and y offsets to the base class; the
 * PageNumber and ContentHeight setters keep no value, so only the offsets can be read back.
 */
using System.Runtime.CompilerServices;

namespace KdaViewer
{
    public class KdaListViewScrolledEventArgs : Xamarin.Forms.ScrolledEventArgs
    {
        public KdaListViewScrolledEventArgs(double x, double y) : base(x, y)
        {
        }

        public int PageNumber { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public double ContentHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }
}
