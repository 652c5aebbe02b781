using Wellevia.ClientApp.Core.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Wellevia.ClientApp.ScoreViewer
{
    public partial class App : Application
    {
        /// <summary>
        /// The score viewer's settings.
        /// </summary>
        public static Views.Settings Settings => Views.Settings.Instance;

        public App()
        {
            // Loads the XAML resources before anything else uses the app.
            InitializeComponent();        
        }

        /// <summary>
        /// App.xaml declares no resources or elements (and no XAML compiler runs here), so there
        /// is nothing to load beyond an empty resource dictionary.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = Resources ?? new ResourceDictionary();
        }

        /// <summary>
        /// The lifecycle hooks are empty, so start, sleep and resume need no extra handling.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
