using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Names the navigation target of a <see cref="MvxNavigatingCommand"/>.
    /// </summary>
    public static class NavigateCommand
    {
        public static string Format(NavLinkType linkType)
        {
            return "navigate/" + linkType;
        }
    }
}
