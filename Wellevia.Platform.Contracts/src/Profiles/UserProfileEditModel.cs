/*
 * Carries the editable fields of a user profile, together with the user id and a request token,
 * and has no logic of its own.
 */
using System.Collections.Generic;

namespace Wellevia.Platform.Contracts.Profiles
{
    #region

    

    #endregion

    public class UserProfileEditModel
    {
        public string UserId { get; set; }

        public string RequestToken { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Description { get; set; }

        public List<UserInstrumentModel> Instruments { get; set; }
    }
}
