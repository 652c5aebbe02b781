/*
 * Holds the accessibility identifier strings given to the print request and playlist controls, so
 * UI automation can find them.
 */
namespace Wellevia.ClientApp.Mac.Constants
{
    /// <summary>
    /// The accessibility identifiers of the controls, as UI automation finds them.
    /// </summary>
    public static class AccessibilityIdentifiers
    {
        /// <summary>
        /// These are compile-time constants copied into each caller. Changing a value means
        /// rebuilding the callers and updating any automation that looks a control up by the old
        /// string.
        /// </summary>
        public const string PrintRequestCloseBtn = "print_request_close_btn";
        public const string PrintRequestContentContainer = "print_request_content_container";
        public const string PrintRequestEditionTitle = "print_request_edition_title";
        public const string PrintRequestNoteLabel = "print_request_note_label";
        public const string PrintRequestNoteTextView = "print_request_note_text_view";
        public const string PrintRequestSendBtn = "print_request_send_btn";
        public const string PrintRequestPoliciesLabel = "print_request_policies_label";
        public const string PlaylistPlaylistsList = "playlist_playlists_list";
    }
}
