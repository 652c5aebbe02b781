using MvvmCross;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Newtonsoft.Json;
using SQLite;
using Wellevia.Dto.ScoreViewer;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    /// <summary>
    /// All storage behaviour comes from SqliteDataStore; this class only binds UploadItemDto to the
    /// IUploadItemDataStore interface.
    /// </summary>
    public class UploadItemStore : SqliteDataStore<UploadItemDto>, IUploadItemDataStore
    {
        
    }
}
