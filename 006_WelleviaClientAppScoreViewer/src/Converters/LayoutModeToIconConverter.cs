using Wellevia.ClientApp.Core.ViewModels.Screen;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Converters {
    public partial class LayoutModeToIconConverter : IValueConverter {
        /// <summary>
        /// Converter for the layout mode icon; its constructor does no work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LayoutModeToIconConverter() { }
    }
}
