/*
 * Records a last place in a document as a document id and a page id.
 */
namespace Wellevia.Platform.Contracts.Profiles.v2
{
    #region

    #endregion

    public class LastPlaceInDocumentV2Model : ClientEntityModel
    {
        public string DocumentId { get; set; }
        public string LastPageId { get; set; }
    }
}
