using System;
using System.Globalization;
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    /// <summary>
    /// The tab the panel's view model chose, as the panel's tab view and buttons show it.
    /// </summary>
    public class PresetSymbolTabConverter : MvxValueConverter<PresetSymbolTab, PresetSymbolTab>
    {
        protected override PresetSymbolTab Convert(PresetSymbolTab value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        protected override PresetSymbolTab ConvertBack(PresetSymbolTab value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
