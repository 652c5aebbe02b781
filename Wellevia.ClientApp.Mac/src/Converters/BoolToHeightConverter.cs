/*
 * A bool-to-nfloat converter that adds nothing to its MvvmCross base class.
 */
using System;
using AppKit;
using Cirrious.FluentLayouts.Mac.Extensions;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class BoolToHeightConverter : MvxValueConverter<bool, nfloat>
    {
    }
}
