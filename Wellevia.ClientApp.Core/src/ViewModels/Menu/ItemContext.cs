/*
 * Carries what a menu knows about the item it was opened for: its artist, link, annotation and
 * share details, each null until set.
 */
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Menu
{
    public class ItemContext
    {
        public ArtistLink Artist { set; get; }
        public LinkModel Link { set; get; }
        public AnnotationItemRefModel Annotation { set; get; }
        public ShareInfo ShareInfo { set; get; }
    }
}
