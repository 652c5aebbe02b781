using System;
using System.Globalization;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// The index of the track that plays, as whether playing is stopped: no track (a negative
    /// index) is stopped.
    /// </summary>
    public class IntToPlayerStateConverter : MvxValueConverter<int, bool>
    {
        protected override bool Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value < 0;
        }
    }
}
