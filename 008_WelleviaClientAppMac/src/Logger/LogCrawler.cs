using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Mac.Logger
{
    public class LogCrawler : ILogCrawler
    {
        /// <summary>
        /// Takes no dependencies, so it can be built without any container registration.
        /// </summary>
        public LogCrawler()
        {
        }
    }
}
