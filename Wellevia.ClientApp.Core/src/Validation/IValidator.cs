using System.Runtime.CompilerServices;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.Validation
{
    /// <summary>
    /// Validates a whole MvvmCross view model and reports errors for each field.
    /// </summary>
    public interface IValidator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsValid(MvxViewModel viewModel);

        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetValidationErrorForField(string field);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClearValidationErrors();

        /// <summary>
        /// Runs the view model's rules and tells whether the named property passed them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ValidateProperty(MvxViewModel viewModel, [CallerMemberName] string propertyName = null);
    }
}
