/*
 * Gathers the string names of button and navigation bar icons in one static class, so views refer
 * to a constant instead of repeating the text. Several values differ from their field names, so
 * search by value when tracing where an icon comes from.
 */
namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class ButtonIcons
    {
        public const string Arrow = "ArrowRight";
        public const string Tick = "Tick";
        public const string Plus = "Plus";
        public const string You = "You";
        public const string Search = "Search";
        public const string Discover = "Discover";
        public const string NavigationBarRightButtonIcon = "Action";
        public const string NavigationBarTitleViewIcon = "Logo";
        public const string Play = "Play";
        public const string DisclosureArrow = "DisclosureArrow";
        public const string ChevronBack = "ChevronBack";
        public const string ActiveDiscover = "DiscoverActive";
        /// <summary>
        /// The value is spelled Library although the field is Libary; renaming the field changes
        /// callers but not the value.
        /// </summary>
        public const string Libary = "Library";
        public const string Clear = "ClearField";
        public const string Activity = "Activity";
        public const string Annotations = "Annotations";
        public const string Uploads = "Uploads";
        public const string CircleCheck = "IconSolidCircle";
        public const string Share = "Share";
        public const string Cross = "Cross";
        public const string CrossBlack = "CrossBlack";
        /// <summary>
        /// Lowercase, unlike most values here, so the text must be kept exactly as written.
        /// </summary>
        public const string UserLogo = "userlogo";
        /// <summary>
        /// The value does not echo the field name, so look it up by its text.
        /// </summary>
        public const string UserLogoTransparent = "educational";
        public const string Email = "Email";
        public const string Playlist = "Playlist";
        public const string ArrowLeft = "ArrowLeft";
        public const string Trash = "Trash";
        public const string NoInternet = "NoInternet";
        public const string ActionCircle = "ActionCircle";
        public const string HeartActive = "HeartActive";
        /// <summary>
        /// The value is Document rather than a license name.
        /// </summary>
        public const string License = "Document";
        public const string Keyboard = "keyboard";
        public const string Print = "Print-cream";
    }
}
