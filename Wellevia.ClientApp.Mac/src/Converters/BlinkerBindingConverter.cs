using System;
using System.Globalization;
using System.Windows.Input;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// The command of a button that blinks to be noticed: the command itself, which the button runs
    /// when clicked (the click ends the blinking).
    /// </summary>
    public class BlinkerBindingConverter : MvxValueConverter<ICommand, ICommand>
    {
        protected override ICommand Convert(ICommand value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
