using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.ClientApp.Core.Services.Connectivity;
using Wellevia.ClientApp.Core.Services.Music;
using Obrorex.Wellevia.Shared.DataModel.Annotation;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Menu
{
    public class AnnotationCommandsProvider : ICommandsProvider
    {
        public AnnotationCommandsProvider()
        {
        }

        /// <summary>
        /// Returns false once this provider has run the chosen action itself; true means the type
        /// was not handled here, including a default case whose item is not an AnnotationModel.
        /// </summary>
        public async Task<bool> ExecuteCommand(ContextMenuItemType menuType, ItemContext item)
        {
            switch (menuType)
            {
                case ContextMenuItemType.PlayAnnotationTop:
                    await new PlayHandler().PlayAnnotation(item);
                    return false;

                // The count goes to PlayHandler as a string, so the "10", "30" and "all" cases
                // differ only in that text.
                case ContextMenuItemType.PlayAnnotationTop10:
                    await new PlayHandler().PlayCountAnnotations(item, "10");
                    return false;

                case ContextMenuItemType.PlayAnnotationTop30:
                    await new PlayHandler().PlayCountAnnotations(item, "30");
                    return false;

                case ContextMenuItemType.PlayAnnotationAll:
                    await new PlayHandler().PlayCountAnnotations(item, "all");
                    return false;

                case ContextMenuItemType.PlayAllAnnotationsTop:
                    await new PlayHandler().PlayAllAnnotations(item);
                    return false;

                // The PlayAllAnnotations variants reuse the count path with showAllVoices set, so
                // they differ from the PlayAnnotation ones only by that flag.
                case ContextMenuItemType.PlayAllAnnotationsTop10:
                    await new PlayHandler().PlayCountAnnotations(item, "10", showAllVoices: true);
                    return false;

                case ContextMenuItemType.PlayAllAnnotationsTop30:
                    await new PlayHandler().PlayCountAnnotations(item, "30", showAllVoices: true);
                    return false;

                case ContextMenuItemType.PlayAllAnnotationsAll:
                    await new PlayHandler().PlayCountAnnotations(item, "all", showAllVoices: true);
                    return false;

                case ContextMenuItemType.SearchWelleviaForSimilarAnnotations:
                    await new SimilarAnnotationHandler(false).SearchWelleviaForSimilarAnnotations(item);
                    return false;
                
                // The same handler and method serve both searches; only the constructor flag, true
                // here and false above, picks the personal-library search.
                case ContextMenuItemType.SearchPersonalLibraryForSimilarAnnotations:
                    await new SimilarAnnotationHandler(true).SearchWelleviaForSimilarAnnotations(item);
                    return false;

                default:
                    if (item.Item is AnnotationModel annotationModel)
                    {
                        var annotationQueueService = Mvx.Resolve<IAnnotationQueuePlayerService>();
                        
                        // When the type is not a play command, false is returned without reaching
                        // the queue service, so the caller still treats the command as handled.
                        if (AnnotationMenuCommandHelper.IsPlayMenuCommand(menuType, out var options) == false)
                            return false;
                        
                        // The result of the queue service is passed straight back, so it decides
                        // whether the caller keeps handling the command.
                        return await annotationQueueService.ExecuteMenuCommandAsync(this, annotationModel, menuType, options);
                    }
                    break;
            }

            return true;
        }
    }
}
