
namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Popup showing a title in the header and a body text. Both are fixed when the popup is
    /// constructed.
    /// </summary>
    public class DescriptionViewModel : BasePopupViewModel
    {
        public DescriptionViewModel(string title, string description)
        {
            TitleHeader = title;
            Description = description;
        }

        public string TitleHeader { get; private set; }

        public string Description { get; private set; }
    }
}
