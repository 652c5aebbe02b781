/*
 * Describes one typed, named entry tied to a user reference, with its payload held as an untyped
 * JSON object.
 */
#region

using Wellevia.Shared;
using Wellevia.Platform.Contracts.Content;
using Newtonsoft.Json.Linq;

#endregion

namespace Wellevia.Platform.Contracts.Profiles
{
    public class UserProfileEntryModel : EntityModel
    {
        public string UserRef { get; set; }

        public string EntryType { get; set; }
        public string Name { get; set; }

        public JObject Data { get; set; }
    }
}
