namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Model for sending magic link request
    /// </summary>
    public class MagicLinkModel
    {
        /// <summary>
        /// Email address of user
        /// </summary>
        public string Email { set; get; }

        /// <summary>
        /// Url where the view model would start. e.g. ProfileViewModel or ProfileEditViewModel
        /// </summary>
        public string ReturnUrl { set; get; }
    }
}
