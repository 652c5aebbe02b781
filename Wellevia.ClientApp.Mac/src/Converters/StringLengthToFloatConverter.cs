/*
 * A string-to-nfloat converter that adds nothing to its MvvmCross base class.
 */
using System;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class StringLengthToFloatConverter : MvxValueConverter<string, nfloat>
    {

    }
}
