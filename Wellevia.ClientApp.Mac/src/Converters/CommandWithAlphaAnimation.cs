/*
 * An ICommand-to-ICommand converter that adds nothing to its MvvmCross base class.
 */
using AppKit;
using Cirrious.FluentLayouts.Mac.Extensions;
using MvvmCross.Converters;
using System.Windows.Input;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class CommandWithAlphaAnimation : MvxValueConverter<ICommand, ICommand>
    {
    }
}
