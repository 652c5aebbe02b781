/*
 * Mutable set of strings for sharing: a link, the resource it refers to, a link type, a title and
 * a message. LinkType is plain text here, not a LinkType value.
 */
namespace Wellevia.ClientApp.Core.Models
{
    public class ShareModel
    {
        public string Link
        {
            get;
            set;
        }

        public string ResourceRef
        {
            get;
            set;
        }

        public string LinkType
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }
}
