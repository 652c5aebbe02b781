/*
 * Holds the fields of one in-app purchase lookup result as settable properties. Every date and
 * identifier is kept as a string, and only Quantity is typed as an int. No parsing, formatting or
 * validation happens here, so callers get back exactly the text that was assigned, and a null
 * stays null. Each backing field is hidden from the debugger, so only the property appears in
 * watch windows.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class AppleLookupModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _transactionId;
        public string TransactionId { get => _transactionId; set => _transactionId = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _originalTransactionId;
        /// <summary>
        /// Stored separately from TransactionId; the class does not relate or compare the two.
        /// </summary>
        public string OriginalTransactionId { get => _originalTransactionId; set => _originalTransactionId = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _webOrderLineItemId;
        public string WebOrderLineItemId { get => _webOrderLineItemId; set => _webOrderLineItemId = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _bundleId;
        public string BundleId { get => _bundleId; set => _bundleId = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _productId;
        public string ProductId { get => _productId; set => _productId = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _subscriptionGroupIdentifier;
        public string SubscriptionGroupIdentifier { get => _subscriptionGroupIdentifier; set => _subscriptionGroupIdentifier = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _purchaseDate;
        /// <summary>
        /// Dates are strings, so comparing or sorting them needs parsing by the caller, and nothing
        /// here enforces a format.
        /// </summary>
        public string PurchaseDate { get => _purchaseDate; set => _purchaseDate = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _originalPurchaseDate;
        public string OriginalPurchaseDate { get => _originalPurchaseDate; set => _originalPurchaseDate = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _expiresDate;
        public string ExpiresDate { get => _expiresDate; set => _expiresDate = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _quantity;
        /// <summary>
        /// An int that is 0 when never set; no lower bound is enforced.
        /// </summary>
        public int Quantity { get => _quantity; set => _quantity = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _type;
        public string Type { get => _type; set => _type = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _inAppOwnershipType;
        public string InAppOwnershipType { get => _inAppOwnershipType; set => _inAppOwnershipType = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _signedDate;
        public string SignedDate { get => _signedDate; set => _signedDate = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _environment;
        /// <summary>
        /// Plain text; no check restricts it to particular values.
        /// </summary>
        public string Environment { get => _environment; set => _environment = value; }
    }
}
