/*
 * An int-to-nfloat converter that adds nothing to its MvvmCross base class.
 */
using System;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class IntToHeightConverter : MvxValueConverter<int, nfloat>
    {
    }
}
