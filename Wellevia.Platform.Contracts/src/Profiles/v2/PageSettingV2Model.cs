/*
 * Per-page entry for DocumentSettingsV2Model: a page id, a bookmark that may be null and a
 * visibility flag.
 */
namespace Wellevia.Platform.Contracts.Profiles.v2
{
    #region

    


    #endregion

    public class PageSettingV2Model
    {
        public string PageId { get; set; }
        public BookmarkV2Model Bookmark { get; set; }
        public bool IsPageVisible { get; set; }
    }
}
