/*
 * Deletes a file by passing its path straight to the injected IFileStorage and returning that
 * storage's bool result, with no checks of its own.
 */
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Core.Utils
{
    public class FileDelete : Wellevia.ClientApp.ScoreViewer.Shared.Interfaces.IFileDelete
    {
        /// <summary>
        /// The file storage used for deletions.
        /// </summary>
        private readonly IFileStorage _fileStoare;

        public FileDelete(IFileStorage fileStorage)
        {
            _fileStoare = fileStorage;
        }

        public bool Delete(string path)
        {
            return _fileStoare.Delete(path);
        }
    }
}
