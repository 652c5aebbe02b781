/*
 * Hands out data stores by type, either generic stores of an Entity type or concrete store
 * classes, each in a normal and a user-irrelevant variant, plus a Reset.
 */
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

 namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IDataStoreFactory
     {
         IDataStore<T> Get<T>() where T : Entity, new();

         T GetDataStore<T>() where T : IDataStore, new();

         IDataStore<T> GetUserIrrelevant<T>() where T : Entity, new();

         T GetUserIrrelevantDataStore<T>() where T : IDataStore, new();

         void Reset();
     }
 }
