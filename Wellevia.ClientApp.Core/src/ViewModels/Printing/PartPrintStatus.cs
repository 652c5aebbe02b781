using Wellevia.Platform.Contracts.Print;

namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// Where the print of one part of an edition stands: its price quote, and whether an active
    /// payment covers it.
    /// </summary>
    public class PartPrintStatus
    {
        public PartPrintStatus(PrintPaymentResponse quote, bool isPurchased)
        {
            Quote = quote;
            IsPurchased = isPurchased;
        }

        /// <summary>
        /// The part's price; null when the part can't be printed.
        /// </summary>
        public PrintPaymentResponse Quote { get; }

        public bool IsPurchased { get; }

        /// <summary>
        /// A free part, or one an active payment covers, prints at once; the others are paid first.
        /// </summary>
        public bool IsPaid => Quote != null && (Quote.Amount == 0 || IsPurchased);
    }
}
