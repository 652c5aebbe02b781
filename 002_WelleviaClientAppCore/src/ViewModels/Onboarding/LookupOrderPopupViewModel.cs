using Wellevia.ClientApp.Core.Validation.Annonations;
using Wellevia.ClientApp.Core.Validation.Messages;

namespace Wellevia.ClientApp.Core.ViewModels.Onboarding
{
    public class LookupOrderPopupViewModel : BasePopupViewModel
    {
        private string _orderId;

        /// <summary>
        /// Order makes the required check run before the length check, which allows 1 to 512
        /// characters.
        /// </summary>
        [RequiredValidation("OrderIdIsRequired", MessageSeverity.Error, Order = 1)]
        [StringLengthValidation(1, 512, "NameLengthValidation", MessageSeverity.Error, Order = 2)]
        public string OrderId
        {
            get => _orderId;
            // Setting OrderId runs the validation attributes above.
            set => SetValidatedProperty(ref _orderId, value, nameof(OrderId));
        }
    }
}
