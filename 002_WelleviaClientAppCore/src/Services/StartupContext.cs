using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Core.Services
{
    public class StartupContext
    {
        private string uri;
        public string Uri
        {
            // Only a setter exists; the value is parsed for its deep link type and not kept.
            set => StartupContextHelper.ParseVoltDeepLinkType(value);
        }
    }
}
