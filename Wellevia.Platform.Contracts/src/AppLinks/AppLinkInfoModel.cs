/*
 * Carries a client token, a URL and a string-keyed map of extra values.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.AppLinks;

public class AppLinkInfoModel
{
    public string ClientToken { get; set; }
    public string Url { get; set; }
    public IDictionary<string, string> Extra { get; set; }
}
