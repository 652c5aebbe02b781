/*
 * A view model with no state or commands of its own.
 */
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels.Update
{
    public class SoftUpdateViewModel : MvxViewModel
    {
    }
}
