/*
 * Describes one action a user is asked to perform, given by a URI, a mode and an order number,
 * with plain field-backed properties.
 */
using Wellevia.Shared;
using System.Runtime.CompilerServices;

namespace Wellevia.Platform.Contracts.UserAuthorization
{
    public class UserRequiredAction
    {
        private string _actionUri;
        private UserRequiredActionMode _mode;
        /// <summary>
        /// A plain int defaulting to 0; nothing here sorts actions or stops two of them from
        /// sharing the same value.
        /// </summary>
        private int _order;

        public string ActionUri { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._actionUri; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._actionUri = value; } }

        public UserRequiredActionMode Mode { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._mode; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._mode = value; } }

        public int Order { [MethodImpl(MethodImplOptions.NoInlining)] get { return this._order; } [MethodImpl(MethodImplOptions.NoInlining)] set { this._order = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserRequiredAction()
        {
        }
    }
}
