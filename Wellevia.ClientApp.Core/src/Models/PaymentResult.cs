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
        /// The outcome a payment page reported: success, or an error carrying the page's result URL.
        /// </summary>
        public PaymentResult(bool isSuccess, string resultUrl)
        {
            ResultType = isSuccess ? PaymentResultType.Success : PaymentResultType.Error;
            ErrorMessage = isSuccess ? null : resultUrl;
        }
    }
}
