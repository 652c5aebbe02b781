using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
{
    /// <summary>
    /// A store binds to an existing SQLite connection through Init.
    /// </summary>
    public interface IDataStore
    {
        void Init(SQLiteConnection connection);
    }
}
