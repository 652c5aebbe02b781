/*
 * Wraps a list of authentication form inputs for an institution's login settings.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Institutions
{
    public class InstitutionLoginSettingsModel
    {
        public List<AuthenticationFormModel> AuthenticationForm { get; set; }
    }
}
