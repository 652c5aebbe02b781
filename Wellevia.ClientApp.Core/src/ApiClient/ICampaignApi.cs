namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Campaign endpoints. PreviewService takes an invoker for it but calls no endpoint yet, so no
    /// route is declared here.
    /// </summary>
    public interface ICampaignApi
    {
    }
}
