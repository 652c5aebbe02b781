/*
 * Holds one IP range as big-integer bounds, tagged with its IP type.
 */
using Wellevia.Shared;
using System.Numerics;

namespace Wellevia.Platform.Contracts.DynamicSeats
{
    public class IpRangeModel
    {
        public IpType IpType { get; set; }
        public BigInteger FromIp { get; set; }
        public BigInteger ToIp { get; set; }
    }
}
