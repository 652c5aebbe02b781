/*
 * Plain holder for a first and last name, both settable and able to be null.
 */
namespace Wellevia.ClientApp.Core
{
    public class Name
    {
        #region Public properties

        public string FirstName { get; set; }

        public string LastName { get; set; }

        #endregion
    }
}
