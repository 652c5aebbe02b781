using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Converters {
    public partial class BooleanToBookmarkColorConverter : IValueConverter {
        /// <summary>
        /// Converter for the bookmark colour; its constructor does no work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BooleanToBookmarkColorConverter() { }
    }
}
