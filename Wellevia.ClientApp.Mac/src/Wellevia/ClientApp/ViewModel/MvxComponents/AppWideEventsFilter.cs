using System.Linq;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ViewModel.MvxComponents
{
    /// <summary>
    /// Input that reaches the whole app (such as the mouse wheel) is handled only by elements of
    /// the page the app currently shows.
    /// </summary>
    public static class AppWideEventsFilter
    {
        /// <summary>
        /// Whether the element belongs to the current page: the top modal page, else the top of the
        /// main page's navigation stack, else the main page. With no main page (a page hosted
        /// directly in a native view) every element counts.
        /// </summary>
        public static bool IsConfiguredForCurrentPage(Element element)
        {
            var current = CurrentPage();
            if (current == null)
                return element != null;

            for (var e = element; e != null; e = e.Parent)
            {
                if (ReferenceEquals(e, current))
                    return true;
            }
            return false;
        }

        private static Page CurrentPage()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
                return null;
            return main.Navigation?.ModalStack?.LastOrDefault()
                   ?? main.Navigation?.NavigationStack?.LastOrDefault()
                   ?? main;
        }
    }
}
