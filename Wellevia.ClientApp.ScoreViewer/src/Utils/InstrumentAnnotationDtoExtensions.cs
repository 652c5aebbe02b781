using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    public static class InstrumentAnnotationDtoExtensions
    {
        /// <summary>
        /// The element as it is stored with the score's annotation.
        /// </summary>
        public static DrawElementDto ToDrawElementDto(this InstrumentAnnotationDto annotation, DrawElement drawElement)
        {
            return AnnotationManager.ToDto(drawElement);
        }
    }
}
