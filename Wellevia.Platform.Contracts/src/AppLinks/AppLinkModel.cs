/*
 * Pairs a client token and a link token with a URL.
 */
namespace Wellevia.Platform.Contracts.AppLinks;

public class AppLinkModel
{
    public string ClientToken { get; set; }
    public string LinkToken { get; set; }
    public string Url { get; set; }
}
