/*
 * A view model that can close its page asynchronously.
 */
using System.Threading.Tasks;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IClosableViewModel
     {
         Task ClosePage();
     }
 }
