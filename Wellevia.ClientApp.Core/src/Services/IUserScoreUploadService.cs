/*
 * Declares a queue of score document uploads: documents are added with a file name or cancelled by
 * id, queued work is started for a user, and DocumentContentUploaded carries an uploaded item.
 */
using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IUserScoreUploadService
    {
        event EventHandler<UploadItemDto> DocumentContentUploaded;

        void StartUploadingQueuedTask(string userId);

        Task AddToUploadQueue(string documentId, string filename);

        Task CancelDocumentUplaod(string documentId);
    }
}
