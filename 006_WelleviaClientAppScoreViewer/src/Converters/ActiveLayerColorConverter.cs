using Wellevia.ClientApp.Core.Services.Wellevia;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Converters {
    internal partial class ActiveLayerColorConverter : IValueConverter {
        /// <summary>
        /// The view state is declared but not set by the constructor shown.
        /// </summary>
        private readonly IKdaViewState _viewState;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActiveLayerColorConverter() { }
    }
}
