using System.Runtime.CompilerServices;


namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IPrintApiSettings
    {
        /// <summary>
        /// Configured locations used by print flows: a cover preview path and the Stripe checkout
        /// page.
        /// </summary>
        string PreviewCoverPath { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        string StripeCheckoutPage { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
