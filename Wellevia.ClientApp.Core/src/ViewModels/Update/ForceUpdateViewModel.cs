/*
 * Shows release information for a required or optional app update, filled from CMS settings passed
 * in through navigation. Prepare must run before either command, since it copies the last-version
 * texts, installed version and store link into the state the commands read. The update command
 * opens the store link in a browser, and the skip command closes this view model.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models.Cms.Release;
using Wellevia.ClientApp.Core.Services.Essentials;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.ViewModels.Update
{
    /// <summary>
    /// Takes CmsSettings as its navigation parameter and declares bool as its result type.
    /// </summary>
    public class ForceUpdateViewModel : MvxViewModel<CmsSettings, bool>
    {
        private string _appstoreLink;
        private readonly IBrowser _browser;
        private readonly IAppVersion _appVersion;
        private readonly IMvxNavigationService _mvxNavigationService;

        public ForceUpdateViewModel(IBrowser browser,
                                    IAppVersion appVersion,
                                    IMvxNavigationService mvxNavigationService)
        {
            _browser = browser;
            _appVersion = appVersion;
            _mvxNavigationService = mvxNavigationService;

            // Both commands are created once here, so bindings see fixed instances, while their
            // actions read state that Prepare sets later.
            UpdateCommand = new MvxAsyncCommand(UpdateAsync);
            SkipCommand = new MvxAsyncCommand(SkipAsync);
        }

        /**************************** public properties ****************************/

        public string Title { get; private set; }

        public string Description { get; private set; }

        public string ReleaseNotesHtml { get; private set; }

        public string UpdateBtnLbl { get; private set; }

        public string CurrentVersion { get; private set; }

        public string SkipBtnLbl { get; } = "Skip";

        public bool UpdateCanBeSkipped {get; set;}

        public string DontWorryYourAccountIsSafeLabel { get; } = "Don't worry, your account is safe";

        public IMvxCommand UpdateCommand { get; }

        public IMvxCommand SkipCommand { get; }

        /**************************** overrides ****************************/

        public override void Prepare(CmsSettings cmsRelease)
        {
            // Only the LastVersion entry is read, so it must be non-null when Prepare runs.
            var locRes = cmsRelease.LastVersion;
            Title = locRes.Title;
            Description = locRes.Subtitle;
            UpdateBtnLbl = locRes.CallToAction;
            ReleaseNotesHtml = locRes.Description;
            CurrentVersion = _appVersion.Version;
            // Skipping is offered only when the CMS release does not force the update.
            UpdateCanBeSkipped = !locRes.ForceUpdate;
            _appstoreLink = cmsRelease.StoreUrl;
        }

        /**************************** Commands ****************************/

        private async Task UpdateAsync()
        {
            // A null, empty or relative store URL fails absolute parsing, so the app help link is
            // opened instead.
            if (!Uri.TryCreate(_appstoreLink, UriKind.Absolute, out var link))
            {
                link = new Uri(AppLinks.Prod.AppHelp);
            }

            await _browser.OpenAsync(link);
        }

        private async Task SkipAsync()
        {
            // Closing goes through the navigation service, which dismisses the screen this view
            // model backs.
            await _mvxNavigationService.Close(this);
        }
    }
}
