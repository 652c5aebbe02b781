namespace Wellevia.ClientApp.Core.Services.PhoneVerification
{
    /// <summary>
    /// Whether a PIN went to the user's phone, and whether a purchase is needed instead.
    /// </summary>
    public class PhoneCodeRequestResult
    {
        public PhoneCodeRequestResult(bool phoneCodeSent, bool productPurchaseRequired)
        {
            PhoneCodeSent = phoneCodeSent;
            ProductPurchaseRequired = productPurchaseRequired;
        }

        public bool PhoneCodeSent { get; }

        public bool ProductPurchaseRequired { get; }
    }
}
