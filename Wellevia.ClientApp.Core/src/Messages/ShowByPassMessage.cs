using System.Threading;
using MvvmCross.Plugin.Messenger;

namespace Wellevia.ClientApp.Core.Messages
{
    /// <summary>
    /// Asks the logout popup to tell the user that local changes the server has not received are
    /// dropped.
    /// </summary>
    public class ShowByPassMessage : MvxMessage
    {
        public CancellationToken CancelationToken { get; set; }
    }
}
