/*
 * MvvmCross value converter typed to turn a user instrument model into a string for view bindings.
 */
using MvvmCross.Converters;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Converters
{
    public class InstrumentDetailsDescriptionValueConverter : MvxValueConverter<UserInstrumentModel, string>
    {
    }
}
