/*
 * A bool-to-bool converter that adds nothing to its MvvmCross base class.
 */
using AppKit;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class EditModeInverseConverter : MvxValueConverter<bool, bool>
    {

    }
}
