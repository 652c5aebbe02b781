/*
 * Wraps one string-keyed map of extra values and nothing else.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.AppLinks;

public class RemoteInfoModel
{
    public IDictionary<string, string> Extra { get; set; }
}
