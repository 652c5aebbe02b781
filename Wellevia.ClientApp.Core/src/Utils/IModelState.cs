namespace Wellevia.ClientApp.Core.Utils
{
    /// <summary>
    /// State handed to a view model: the identifier of the model it shows.
    /// </summary>
    public interface IModelState
    {
        string Id { get; set; }
    }
}
