/*
 * Tracks exceptions with optional string parameters; SetUserId and ResetUserId attach a user to
 * later reports and then remove it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface IErrorTrackingService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetUserId(string userId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ResetUserId();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void TrackError(Exception ex, IDictionary<string, string> parameters = null);
    }
}
