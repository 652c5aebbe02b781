/*
 * Carries the editable fields of a playlist, keyed by its reference.
 */
namespace Wellevia.Platform.Contracts.Playlists
{
    public class PlaylistUpdateModel
    {
        public string PlaylistRef { set; get; }
        public string Title { set; get; }
        public string Description { set; get; }
        /// <summary>
        /// Non-nullable, so an omitted value reads as false, the same as an explicit false.
        /// </summary>
        public bool IsPrivate { set; get; }
    }
}
