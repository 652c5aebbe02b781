/*
 * Pairs an institution's id, name, group reference and logo with the list of authentication form
 * inputs it uses.
 */
using Wellevia.Platform.Contracts.Content;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Institutions
{
    public class CustomAuthInstitutionModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string GroupRef { get; set; }
        public AssetModel Logo { get; set; }
        public List<AuthenticationFormModel> AuthenticationForm { get; set; }
    }
}
