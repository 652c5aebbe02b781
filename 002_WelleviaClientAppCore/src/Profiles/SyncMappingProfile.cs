using System;
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Profiles
{
    /// <summary>
    ///     Sync mapping profile that handles mapping from the API (client) SDK
    ///     models to the database models
    /// </summary>
    public static class SyncMappingProfile
    {
        /// <summary>
        ///     This is our mapping strategy.
        /// </summary>
        private static IDictionary<Type, Func<object, object>> _profiles;
    }
}
