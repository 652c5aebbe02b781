/*
 * Marks a bookmark using nothing but a single colour string.
 */
namespace Wellevia.Platform.Contracts.Profiles.v2
{
    #region

    #endregion

    public class BookmarkV2Model
    {
        public string Color { get; set; }
    }
}
