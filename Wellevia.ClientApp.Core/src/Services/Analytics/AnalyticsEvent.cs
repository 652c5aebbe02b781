/*
 * A mutable analytics event. The constructor sets its integer id and name, and the optional string
 * dictionary of extra parameters stays null until a caller assigns one.
 */
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Services.Analytics
{
    [System.Diagnostics.DebuggerDisplay("{" + nameof(Name) + "}")]
    public class AnalyticsEvent
    {
        public AnalyticsEvent(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public IDictionary<string, string> AdditionalParameters { get; set; }
    }
}
