using Wellevia.ClientApp.Core.ViewModels.Screen;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Converters {
    public partial class LayoutItemColorConverter : IValueConverter {
        /// <summary>
        /// Colour constants in hex form, used for layout items.
        /// </summary>
        private const string DarkGreyColor = "#1f2f44";
        private const string WelleviaRedColor = "#ff1c32";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LayoutItemColorConverter() { }
    }
}
