/*
 * Pairs filled authentication form inputs with a reference to an institution.
 */
using Wellevia.Shared;
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Institutions
{
    public class UserCredentialsModel
    {
        public List<AuthenticationFormModel> AuthenticationFormModels { get; set; }
        public string InstitutionRef { get; set; }
    }
}
