 /*
  * Entity row that stores one transaction id in SQLite.
  */
 using SQLite;

 namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
 {
     public class TransactionStoreItem : Entity
     {
         public string TransactionId { get; set; }
     }
 }
