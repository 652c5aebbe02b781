using System;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Marks a view model whose navigation, presentation changes and closing are logged by the app start.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PublicViewModelAttribute : Attribute
    {
    }
}
