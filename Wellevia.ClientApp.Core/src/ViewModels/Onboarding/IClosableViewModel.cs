/*
 * Contract for a view model that exposes an asynchronous back command.
 */
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
 public interface IClosableViewModel
 {
     IMvxAsyncCommand BackCommand { get; }
 }
}
