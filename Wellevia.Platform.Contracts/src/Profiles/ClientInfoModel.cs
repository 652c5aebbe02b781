/*
 * Carries a client's IP address and current region as plain strings.
 */
namespace Wellevia.Platform.Contracts.Profiles
{
    public class ClientInfoModel
    {
        public string Your_IP_Address { get; set; }

        public string CurrentRegion { get; set; }
    }
}
