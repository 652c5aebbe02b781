/*
 * Gives two folder paths: one for data, one for user-irrelevant data.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IDataFolder
     {
         string GetDataPath();

         string GetUserIrrelevantDataPath();
     }
 }
