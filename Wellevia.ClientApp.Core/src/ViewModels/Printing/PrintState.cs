namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
    /// <summary>
    /// Where the print of an instrument stands for the signed-in user.
    /// </summary>
    public enum PrintState
    {
        NotAuthenticated,
        NotAvailableForVersion,
        NotPurchased,
        PurchaseToPrint,
        Purchased,
        Free
    }
}
