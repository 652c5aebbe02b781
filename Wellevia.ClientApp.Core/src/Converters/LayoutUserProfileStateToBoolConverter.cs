/*
 * MvvmCross value converter typed to map a layout user profile state to a bool.
 */
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.Converters
{
    public class LayoutUserProfileStateToBoolConverter : MvxValueConverter<LayoutUserProfileState, bool>
    {

    }
}
