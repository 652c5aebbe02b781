/*
 * Deletes old items that are no longer offline-available, and one item's instrument database by
 * id.
 */
using System.Threading.Tasks;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IKdaItemDeleteService
     {
         Task DeleteOldUnavailableOfflineItems();
 
         Task<bool> DeleteInstrumentDatabase(string itemId);
     }
 }
