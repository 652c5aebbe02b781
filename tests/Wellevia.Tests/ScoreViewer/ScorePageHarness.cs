using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using KdaViewer;
using MvvmCross;
using SkiaSharp;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Mac;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.Shared;
using Wellevia.Tests.Core;
using Xamarin.Forms;

namespace Wellevia.Tests.ScoreViewer
{
    /// <summary>
    /// The score page as the program makes it: the app's setup registers its services (against the
    /// server stand-in), and the page opens the preview of the seeded sonata.
    /// </summary>
    public static class ScorePageHarness
    {
        public const string Preview = "pt-demo-moonlight";

        private static bool _started;
        private static ScorePage _last;

        /// <summary>
        /// The program's services, once per test run, with its settings and stores in a fresh folder.
        /// </summary>
        public static void Start()
        {
            if (_started)
                return;
            var home = Path.Combine(Path.GetTempPath(), "wellevia-viewer-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(home, "config")).FullName);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(home, "data")).FullName);
            foreach (var key in new[] { UserDefaultsKey.ApiUrl, UserDefaultsKey.IdentityServerUrl, UserDefaultsKey.PrintUrl, UserDefaultsKey.OneSignalUrl })
                NSUserDefaults.StandardUserDefaults.SetString(CoreTestServices.ApiUrl, key);
            var setup = new Setup();
            setup.Initialize();
            Xamarin.Forms.Forms.Init();
            _started = true;
        }

        /// <summary>
        /// Runs the steps as the program runs its window's work: on the main loop, on a thread of
        /// its own, where the page's posted work and the steps' awaits come back.
        /// </summary>
        public static void OnMainLoop(Func<Task> steps)
        {
            Exception failure = null;
            var loop = new Thread(() =>
            {
                NSApplication.Init();
                NSRunLoop.Main.Post(async () =>
                {
                    try { await steps(); }
                    catch (Exception e) { failure = e; }
                    finally { NSRunLoop.Main.Stop(); }
                });
                NSRunLoop.Main.Run();
            }) { IsBackground = true };
            loop.Start();
            if (!loop.Join(TimeSpan.FromMinutes(2)))
                throw new TimeoutException("the steps did not end");
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// A score page laid out at 600 x 800 points, with the preview open (by default without stored annotations).
        /// </summary>
        public static async Task<ScorePage> OpenPreview(bool fresh = true)
        {
            Start();
            if (fresh)
            {
                // The preview starts without the annotations of an earlier test, once that test's
                // page has stored what it changed.
                if (_last != null)
                    await _last.ViewModel().AnnotationCanvas.PersistChanges();
                await ((IDataStore<InstrumentPageAnnotationDto>)Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>()).DeleteAllCompletely();
                await ((IDataStore<InstrumentAnnotationDto>)Mvx.IoCProvider.Resolve<IInstrumentAnnotationDataStore>()).DeleteAllCompletely();
            }
            // Hosted as the viewer's window hosts it: in a view controller of the size, shown.
            var page = new ScorePage();
            var controller = page.CreateViewController();
            controller.View.Frame = new CoreGraphics.CGRect(0, 0, 600, 800);
            controller.ViewDidLayout();
            page.OnAppearingExternal();
            await page.Open(new ScoreOpenInfoModel(LinkType.Preview, Preview));
            return _last = page;
        }

        public static ScorePageViewModel ViewModel(this ScorePage page) => (ScorePageViewModel)page.BindingContext;

        public static IEnumerable<T> Find<T>(this Element element) where T : Element
        {
            return element.LogicalChildren.SelectMany(child => (child is T found ? new[] { found } : Enumerable.Empty<T>()).Concat(child.Find<T>()));
        }

        public static KdaView KdaView(this ScorePage page) => page.Find<KdaView>().Single();

        /// <summary>
        /// Clicks the palette's button with the text.
        /// </summary>
        public static void Click(this ScorePage page, string text)
        {
            ((IButtonController)page.Find<Button>().First(button => button.Text == text)).SendClicked();
        }

        /// <summary>
        /// A finger drags over the score view through the points (in the view's points).
        /// </summary>
        public static void Drag(this ScorePage page, long id, params Point[] points)
        {
            var view = page.KdaView();
            var effect = view.Effects.OfType<TouchEffect>().Single();
            for (var i = 0; i < points.Length; i++)
            {
                var type = i == 0 ? TouchActionType.Pressed : i == points.Length - 1 ? TouchActionType.Released : TouchActionType.Moved;
                effect.OnTouchAction(view, new TouchActionEventArgs(id, type, points[i], type != TouchActionType.Released));
            }
        }

        /// <summary>
        /// The score view painted now, as pixels.
        /// </summary>
        public static SKBitmap Paint(this ScorePage page)
        {
            var view = page.KdaView().RenderView;
            SKBitmap pixels = null;
            void Capture(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs e)
            {
                using var image = e.Surface.Snapshot();
                pixels = SKBitmap.FromImage(image);
            }
            view.PaintSurface += Capture;
            view.InvalidateSurface();
            view.PaintSurface -= Capture;
            return pixels;
        }

        /// <summary>
        /// Waits until the condition holds (as the stores write in the background).
        /// </summary>
        public static async Task<T> Eventually<T>(Func<Task<T>> read, Func<T, bool> holds)
        {
            var value = default(T);
            for (var i = 0; i < 100; i++)
            {
                value = await read();
                if (holds(value))
                    return value;
                await Task.Delay(50);
            }
            return value;
        }
    }
}
