/*
 * Describes the outcome of authorizing a user: whether access is granted, why it is denied,
 * whether a preview token was used, the store type, an expiry, and follow-up actions. Properties
 * hold their fields directly and are not kept consistent with one another. For instance,
 * DenialReason can be set while IsAuthorized is true.
 */
using Wellevia.Shared;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.UserAuthorization
{
    public class UserAuthorizationResult
    {
        private bool _isAuthorized;
        private string _denialReason;
        private bool _isPreviewToken;
        private StoreType _subscriptionType;
        /// <summary>
        /// Nullable, so null means no expiry was set; the DateTime kind is not fixed by this class.
        /// </summary>
        private DateTime? _expiresAt;
        /// <summary>
        /// Null until assigned, since the constructor creates no list; readers must handle null as
        /// well as an empty list.
        /// </summary>
        private IList<UserRequiredAction> _requiredActions;

        public bool IsAuthorized { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._isAuthorized; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._isAuthorized = value; } }

        public string DenialReason { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._denialReason; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._denialReason = value; } }

        public bool IsPreviewToken { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._isPreviewToken; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._isPreviewToken = value; } }

        public StoreType SubscriptionType { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._subscriptionType; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._subscriptionType = value; } }

        public DateTime? ExpiresAt { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._expiresAt; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._expiresAt = value; } }

        public IList<UserRequiredAction> RequiredActions { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._requiredActions; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._requiredActions = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserAuthorizationResult()
        {
        }
    }
}
