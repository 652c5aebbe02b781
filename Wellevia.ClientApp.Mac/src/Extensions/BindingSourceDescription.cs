namespace Wellevia.ClientApp.Mac.Extensions
{
    /// <summary>
    /// How a binding learns that its target changed: the target property whose changes it reports
    /// back to the source.
    /// </summary>
    public class BindingSourceDescription
    {
        public string ChangedProperty { get; private set; }

        public BindingSourceDescription FireAwayOnProperty(string propertyName)
        {
            ChangedProperty = propertyName;
            return this;
        }
    }
}
