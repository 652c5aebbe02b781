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

        /// <summary>
        /// Skeleton pages shown on each side of the centre page while the page selector loads,
        /// and the number of pages a range bubble spans.
        /// </summary>
        int PrepageCount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        int RangeViewCount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
