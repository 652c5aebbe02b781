/*
 * Describes one user profile entry, with its entry type, a name and a free-form JSON payload.
 */
using Newtonsoft.Json.Linq;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class ClientProfileEntryModel : ClientEntityModel
    {
        public string UserRef { get; set; }
        public string EntryType { get; set; }
        public string Name { get; set; }
        public JObject Data { get; set; }
    }
}
