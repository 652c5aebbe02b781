/*
 * Pairs a RedemptionType, which cannot be null here, with an original transaction id.
 */
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Referrals
{
    public class RedemptionTypeModel
    {
        public RedemptionType RedemptionType { get; set; }
        public string OriginalTransactionId { get; set; }
    }
}
