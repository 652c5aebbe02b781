/*
 * A processor with Start, Stop and cancelling of its current task.
 */
using System.Threading.Tasks;
 
 namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IKdaProcessor
     {
         Task Start();
 
         void Stop();
 
         void CancelCurrentTask();
     }
 }
