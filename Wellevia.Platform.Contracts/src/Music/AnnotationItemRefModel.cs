/*
 * Link model that adds only a string layer identifier.
 */
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    public class AnnotationItemRefModel : LinkModel
    {
        public string LayerId { set; get; }
    }
}
