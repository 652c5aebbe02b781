/*
 * Reads the marketing version and build number from the main bundle's Info.plist once, when the
 * instance is built.
 */
using Foundation;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class MacAppVersion : IAppVersion
    {
        public string Version { get; } = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString();
        public string Build { get; } = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion").ToString();
    }
}
