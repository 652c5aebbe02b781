/*
 * Maps a bound value to a colour: a bool true gives the blue from ColorConstants, and false, null
 * or any non-bool gives the pinkish grey. ConvertBack returns true only for a Color equal to that
 * blue.
 */
using System;
using System.Globalization;
using Wellevia.ClientApp.ScoreViewer.Helpers;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Converters {
    internal partial class ActiveLayerColorConverter : IValueConverter {
        private readonly IKdaViewState _viewState;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActiveLayerColorConverter() { }

        /// <summary>
        /// The active layer (true) is blue, the others grey.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Color.FromHex(value is bool isActive && isActive ? ColorConstants.BlueColor : ColorConstants.PinkishGreyColor);

        /// <summary>
        /// Every other value, the grey included, converts back to false, so only the two Convert
        /// outputs round-trip.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is Color color && color == Color.FromHex(ColorConstants.BlueColor);
    }
}
