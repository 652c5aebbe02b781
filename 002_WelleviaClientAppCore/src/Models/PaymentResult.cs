namespace Wellevia.ClientApp.Core.Models
{
    public class PaymentResult
    {
        #region Properties

        public PaymentResultType ResultType { set; get; }

        public string ErrorMessage { set; get; }

        #endregion

        /// <summary>
        /// The private constructor means instances can only be created inside this class.
        /// </summary>
        private PaymentResult() { }
    }
}
