/*
 * Pairs a success flag with an id string.
 */
namespace Wellevia.ClientApp.Core.Models.OneSignal.Response
{
    public class OneSignalDeviceUpdatedModel
    {
        public bool Success { get; set; }

        public string Id { get; set; }
    }
}
