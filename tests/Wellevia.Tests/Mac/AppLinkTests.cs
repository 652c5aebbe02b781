using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Foundation;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.Tests.Core;
using Wellevia.Tests.ScoreViewer;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// App links: a link opened with the running app opens its work (a work the server doesn't know
    /// shows the load error, as does a part it doesn't know, over a viewer then shown again), signed in or signed out; the first start after an install opens the
    /// work whose shared link was opened (on the web, from this machine) before the install.
    /// </summary>
    public class AppLinkTests
    {
        [Fact]
        public void LinkedWorkOpensFromALinkAndAtTheFirstStartAfterTheInstall()
        {
            string shareLink;
            using (var app = new MacApp())
            {
                var discover = app.SignIn();
                // A link to no page of the app leaves the screen as it is.
                Open(app, "wellevia://nowhere/ed000002-0000-0000-0000-000000052500");
                app.WaitUntil(() => app.Log.Contains("App link \"wellevia://nowhere/ed000002-0000-0000-0000-000000052500\""), "the unknown link");
                Assert.Same(discover, app.CurrentViewModel);

                Open(app, "wellevia://work/ed000002-0000-0000-0000-000000052500");
                var edition = app.WaitForViewModel<EditionViewModel>();
                app.WaitUntil(() => edition.WorktitleTitle == "Eine kleine Nachtmusik", "the linked work");
                // A link to a part the server doesn't know shows the error: its viewer closes, and the viewer under it
                // shows its score again, a click at its right edge turning the page, an arrow key one page, the wheel
                // zooming it; its palette marks the layer drawn on.
                var page = ScoreViewerTests.OpenPart(app, "FULL SCORE");
                var errors = Regex.Matches(app.Log, "Dialog \"Error\": Something went wrong.").Count;
                Open(app, "wellevia://instrument/pt-zz-none");
                app.WaitUntil(() => Regex.Matches(app.Log, "Dialog \"Error\": Something went wrong.").Count > errors, "the part's error");
                app.WaitUntil(() => app.CurrentViewModel is FormsScoreViewerViewModel viewer && !viewer.IsScorePageInitInProgress, "the viewer under it");
                app.OnMainThread(() => ScoreViewerControlsTests.MouseClick(page, new Xamarin.Forms.Point(page.KdaView().Width - 20, 300)));
                app.WaitUntil(() => page.KdaView().ViewState.PageCurrent == 2, "the second page");
                app.OnMainThread(() => AppKit.NSApplication.SharedApplication.SendEvent(new AppKit.NSEvent { Type = AppKit.NSEventType.KeyDown, KeyCode = 124 }));
                app.WaitUntil(() => page.KdaView().ViewState.PageCurrent > 2, "the third page");
                System.Threading.Thread.Sleep(500);
                Assert.Equal(3, app.Read(() => page.KdaView().ViewState.PageCurrent));
                var scale = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX);
                app.OnMainThread(() => AppKit.NSApplication.SharedApplication.SendEvent(new AppKit.NSEvent { Type = AppKit.NSEventType.ScrollWheel, ScrollingDeltaY = 4, LocationInWindow = new CoreGraphics.CGPoint(300, 200) }));
                Assert.True(app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX) > scale * 1.05, "zoomed by the wheel");
                Assert.Equal("Bookmarks", app.Read(() => Mvx.IoCProvider.Resolve<Wellevia.ClientApp.ScoreViewer.KdaViewer.IBookmarkManager>().Layers
                    .Single(layer => layer.Id == page.ViewModel().AnnotationViewModel.Layers.Single(drawn => drawn.IsCurrent).Id).Name));

                var loadErrors = Regex.Matches(app.Log, "Dialog \"Error\"").Count;
                Open(app, "wellevia://work/ed-no-such-work");
                app.WaitUntil(() => Regex.Matches(app.Log, "Dialog \"Error\"").Count > loadErrors, "the load error");
                // An upload link the server refuses shows why, and the app stays up.
                Open(app, "wellevia://upload/uf-made-up-1");
                app.WaitUntil(() => app.Log.Contains("Dialog \"Error\": The shared upload could not be opened."), "the upload's error");

                // A work shared from this install; the next install is led to the app by its link.
                var share = Mvx.IoCProvider.Resolve<IPlatformInvoke<IShareApi>>()
                    .RunAsync(api => api.Save(new ShareInfo { Link = new LinkModel { LinkType = LinkType.Edition, ResourceRef = "ed000001-0000-0000-0000-000000100400" } })).Result;
                Assert.Null(share.Error);
                shareLink = Mvx.IoCProvider.Resolve<IUrlLinkParser>().GetSaveShareLink(share.Result.Id, LinkType.SharedMusic);

                // Signed out, a work link opens the work (and, as it needs an account, the sign-in
                // follows); the app stays up.
                app.OpenYou();
                app.Click(app.Window.BtnContextMenu);
                app.Pick("Logout");
                var login = app.WaitForViewModel<CustomLoginViewModel>();
                var works = Regex.Matches(app.Log, "Presenter: showing \"EditionView\"").Count;
                Open(app, "wellevia://work/ed000002-0000-0000-0000-000000052500");
                app.WaitUntil(() => Regex.Matches(app.Log, "Presenter: showing \"EditionView\"").Count > works, "the linked work, signed out");
                app.WaitUntil(() => app.CurrentViewModel is CustomLoginViewModel && app.CurrentViewModel != login, "the sign-in");
            }

            // The share's link opened on the web (the link service notes who opened it), then a new
            // install on this machine.
            using (var web = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                Assert.Equal(HttpStatusCode.Redirect, web.GetAsync(CoreTestServices.ApiUrl + new Uri(shareLink).PathAndQuery.TrimStart('/')).Result.StatusCode);
            Wellevia.ClientApp.Mac.Infrastructure.DeviceSettings settings = null;
            const string linkedWork = @"GET \S+/v3/edition/ed000001-0000-0000-0000-000000100400 ";
            var asked = ServerLog.Count(linkedWork);
            using (var app = new MacApp(() => settings = new Wellevia.ClientApp.Mac.Infrastructure.DeviceSettings()))
            {
                // The work opens (and, as it needs an account, the sign-in follows).
                app.WaitUntil(() => app.Log.Contains("Presenter: showing \"EditionView\""), "the work of the install's link");
                app.WaitUntil(() => ServerLog.Count(linkedWork) > asked, "the linked work's edition");
                app.WaitUntil(() => !settings.IsFirstRun, "the first start done");
            }
        }

        internal static void Open(MacApp app, string link) => app.OnMainThread(() =>
        {
            var getUrl = new NSAppleEventDescriptor(AEEventClass.Internet, AEEventID.GetUrl);
            getUrl.SetParamDescriptorforKeyword(NSAppleEventDescriptor.FromString(link), 0x2d2d2d2d);
            Assert.True(NSAppleEventManager.SharedAppleEventManager.DispatchAppleEvent(getUrl, new NSAppleEventDescriptor()));
        });
    }
}
