/*
 * Maps a store product identifier to its subscription type.
 */
namespace Wellevia.Shared
{
    public class SubscriptionProduct
    {
        public SubscriptionType Type { get; set; }

        public string ProductId { get; set; }
    }
}
