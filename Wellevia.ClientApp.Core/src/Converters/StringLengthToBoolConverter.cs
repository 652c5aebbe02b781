/*
 * MvvmCross value converter typed to map a string to a bool.
 */
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Core.Converters
{
    public class StringLengthToBoolConverter : MvxValueConverter<string, bool>
    {

    }
}
