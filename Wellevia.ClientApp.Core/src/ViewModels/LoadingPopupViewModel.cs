/*
 * Shows a popup that runs the Callback task once its view appears, while the task can report
 * progress through PostProgress for the popup to show. If the task throws, the error is logged as
 * a warning instead of propagating.
 */
using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.ViewModels.Navigator;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class LoadingPopupViewModel : BasePopupViewModel
    {
        public Func<Task> Callback { private get; set; }

        private double _progress;

        /// <summary>
        /// How far the work behind the popup has got, from 0 to 1.
        /// </summary>
        public double Progress
        {
            get => _progress;
            private set => SetProperty(ref _progress, value);
        }

        public void PostProgress(double progress)
        {
            Progress = progress;
        }

        public LoadingPopupViewModel(string title) :base(title)
        {
        }

        /// <summary>
        /// The method is async void, so the catch below is the only thing that stops a throwing
        /// callback from reaching the UI context.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            try
            {
                await Callback();
            }
            catch (Exception ex)
            {
                LogWarn(nameof(ViewAppearing), "{0}", ex);
            }
        }
    }
}
