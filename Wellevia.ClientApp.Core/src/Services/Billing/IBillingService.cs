namespace Wellevia.ClientApp.Core.Services.Billing
{
    /// <summary>
    /// The store billing service as a whole: buying subscriptions and restoring them.
    /// </summary>
    public interface IBillingService : IBillingPurchase, IBillingRestore
    {
    }
}
