using Wellevia.Shared;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    /// Defines an contract for accessing current platform and version
    /// </summary>
    public interface ITutorialPlatformService
    {
        /// <summary>
        /// Current platform where app is running
        /// </summary>
        TutorialPlatform Platform { [MethodImpl(MethodImplOptions.NoInlining)]get; }

        /// <summary>
        /// Current version of the app
        /// </summary>
        string Version { [MethodImpl(MethodImplOptions.NoInlining)]get; }
    }
}
