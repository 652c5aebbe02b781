namespace Wellevia.ClientApp.Core.Models
{
    public class PaymentResult
    {
        #region Properties

        public PaymentResultType ResultType { set; get; }

        public string ErrorMessage { set; get; }

        #endregion

        /// <summary>
        /// A payment page closed without reporting an outcome: the payment counts as cancelled.
        /// </summary>
        public PaymentResult()
        {
            ResultType = PaymentResultType.Cancel;
        }

        /// <summary>
        /// The outcome a payment page reported: success, a cancel when its result URL names one (the
        /// checkout's cancel page), or an error. The URL is an address, not a message for the user.
        /// </summary>
        public PaymentResult(bool isSuccess, string resultUrl)
        {
            ResultType = isSuccess ? PaymentResultType.Success
                : resultUrl?.IndexOf("cancel", System.StringComparison.OrdinalIgnoreCase) >= 0 ? PaymentResultType.Cancel : PaymentResultType.Error;
        }
    }
}
