/*
 * Describes one authentication form input: its name, displayed label, value, input type and
 * whether it is required.
 */
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.Institutions
{
    public class AuthenticationFormModel
    {
        public string InputName { get; set; }
        public string InputDisplayedName { get; set; }
        public string InputValue { get; set; }
        public InputType InputType { get; set; }
        public bool IsRequired { get; set; }
    }
}
