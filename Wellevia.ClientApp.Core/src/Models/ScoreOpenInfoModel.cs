/*
 * Read-only record of a link type, a resource id and an optional owner reference, each set once by
 * the constructor.
 */
using Wellevia.Shared;


namespace Wellevia.ClientApp.Core.Models
{
    public class ScoreOpenInfoModel
    {
        public LinkType LinkType { get; }
        public string ResourceId { get; }
        public string OwnerUserRef { get; }

        /// <summary>
        /// ownerUserRef defaults to null, so OwnerUserRef is null unless a caller passes one.
        /// </summary>
        public ScoreOpenInfoModel(LinkType linkType, string resourceId, string ownerUserRef = null)
        {
            LinkType = linkType;
            ResourceId = resourceId;
            OwnerUserRef = ownerUserRef;
        }
    }
}
