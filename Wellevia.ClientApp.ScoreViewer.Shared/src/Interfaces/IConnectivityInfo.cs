/*
 * Reports through one boolean whether there is an internet connection.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IConnectivityInfo
     {
         bool IHaveInternet { get; }
     }
 }
