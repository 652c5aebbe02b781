/*
 * MvvmCross value converter typed to map a layout search state to a bool.
 */
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.Converters
{
    public class LayoutSearchStateToBoolConverter : MvxValueConverter<LayoutSearchState, bool>
    {

    }
}
