/*
 * Binding converter that negates a bool in both directions. A null value throws
 * NullReferenceException on the unboxing cast, and a non-bool value throws InvalidCastException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls
{
  public class InverseBooleanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return !(bool) value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return !(bool) value;
    }
  }
}
