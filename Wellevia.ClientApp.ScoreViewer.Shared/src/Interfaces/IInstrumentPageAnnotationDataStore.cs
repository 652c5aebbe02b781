/*
 * Like the instrument annotation store, but for page annotation DTOs: FindBy with a resource
 * reference returns a list, and with a page number as well it returns a single one.
 */
using System.Collections.Generic;
 using System.Threading.Tasks;
 using Wellevia.ClientApp.ScoreViewer.Shared.Models;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IInstrumentPageAnnotationDataStore : IDataStore
     {
         Task<IEnumerable<InstrumentPageAnnotationDto>> FindBy(string resourceRef);

         Task<InstrumentPageAnnotationDto> FindBy(string resourceRef, int page);

         Task<int> AddOrUpdateItemAsync(InstrumentPageAnnotationDto item);

         Task<int> UpdateItemAsync(InstrumentPageAnnotationDto item);

         Task<int> DeleteItemAsync(InstrumentPageAnnotationDto item);
     }
 }
