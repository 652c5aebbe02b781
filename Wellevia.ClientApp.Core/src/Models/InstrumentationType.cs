namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Icon names of the print details shown beside the instrumentation icons.
    /// </summary>
    public static class InstrumentationType
    {
        public const string price = "price";
        public const string currency = "currency";
    }
}
