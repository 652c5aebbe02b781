/*
 * Keeps a startup URI that callers can assign through a write-only property.
 */
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Core.Services
{
    public class StartupContext
    {
        private string uri;
        public string Uri
        {
            set => uri = value;
        }
    }
}
