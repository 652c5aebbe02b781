/*
 * A store of instrument annotation DTOs on top of IDataStore's Init: it lists all, finds those for
 * a resource reference, and adds or updates, updates and deletes one.
 */
using System.Collections.Generic;
 using System.Threading.Tasks;
 using Wellevia.ClientApp.ScoreViewer.Shared.Models;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IInstrumentAnnotationDataStore : IDataStore
     {
         Task<IEnumerable<InstrumentAnnotationDto>> GetItemsAsync();

         Task<IEnumerable<InstrumentAnnotationDto>> FindBy(string resourceRef);

         Task<int> AddOrUpdateItemAsync(InstrumentAnnotationDto item);

         Task<int> UpdateItemAsync(InstrumentAnnotationDto item);

         Task<int> DeleteItemAsync(InstrumentAnnotationDto item);
     }
 }
