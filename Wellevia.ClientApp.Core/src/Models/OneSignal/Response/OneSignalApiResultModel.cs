/*
 * Response model that holds only a success flag.
 */
namespace Wellevia.ClientApp.Core.Models.OneSignal.Response
{
    public class OneSignalApiResultModel
    {
        public bool Success { get; set; }
    }
}
