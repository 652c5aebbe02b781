namespace Wellevia.ClientApp.Core.Models
{
    /// <summary>
    /// Flow type to decide which flow to use.
    /// </summary>
    public enum FlowType
    {
        /// <summary>
        /// Values start at 1, so a default of zero means no flow has been selected.
        /// </summary>
        FlowA = 1,
        FlowB = 2,
        SimpleSignUp = 3
    }
}
