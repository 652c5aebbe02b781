/*
 * Renders pages of an uploaded PDF, found through IFileStorage, into images. RenderImage draws a
 * page at one pixel per point on a white bitmap. GetDocumentPageStream encodes that bitmap as
 * JPEG, and GetDocumentPreviewImage scales the first page to 256 pixels wide and saves it as a PNG
 * in the image folder. The encoding work is handed to the main thread, and its result comes back
 * through a TaskCompletionSource. Each call opens the document again from its path.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class PdfRasterizerService : IPdfRasterizeService
    {
        private readonly IFileStorage _fileStorage;
        private IMvxLog _log;
        private IDialogService _dialogService;
        private SemaphoreSlim _semaphore;

        public PdfRasterizerService(
            IFileStorage fileStorage,
            IMvxLogProvider provider,
            IDialogService dialogService)
        {
            _fileStorage = fileStorage;
            _log = provider.GetLogFor<PdfRasterizerService>();
            _dialogService = dialogService;
            _semaphore = new SemaphoreSlim(1, 1);
        }

        public void Cleanup()
        {

        }

        private async Task<CGPDFDocument> GetDocumentAsync(string documentId)
        {
            var path = await _fileStorage.GetPath(FileTypes.Uploads, documentId);

            return new CGPDFDocument(new CGDataProvider(path));
        }

        public async Task<Stream> GetDocumentPageStream(string documentId, int pageNumber)
        {
            var document = await GetDocumentAsync(documentId);

            // CGPDFDocument page numbers start at 1, so the first page is 1, not 0.
            using(var page = document.GetPage(pageNumber))
            {
                var cgImg = this.RenderImage(page);

                var resultSource = new TaskCompletionSource<Stream>();

                // InvokeOnMainThread waits until the main thread has run the block, so it is
                // wrapped in Task.Run to keep the caller's thread from blocking on it.
                await Task.Run(() =>
                    NSApplication.SharedApplication.InvokeOnMainThread(() =>
                    {
                        // Encodes as JPEG at quality 0.92; the white background from RenderImage
                        // fills what the page leaves undrawn, since JPEG has no transparency.
                        var jpegData = new NSBitmapImageRep(cgImg).RepresentationUsingTypeProperties(NSBitmapImageFileType.Jpeg, new NSDictionary(NSBitmapImageRep.CompressionFactor, NSNumber.FromFloat(.92f)));

                        resultSource.SetResult(jpegData.AsStream());
                }));

                return await resultSource.Task;
            }
        }

        public async Task<int> GetPageCount(string documentId)
        {
            var document = await GetDocumentAsync(documentId);

            // Pages is the page count as an nint, narrowed here to int.
            return (int)document.Pages;
        }

        private async Task<string> DocumentPreviewPath(string documentId)
        {
            // The preview goes to the image folder under the document id plus a fixed suffix,
            // so each document has one preview file.
            return await _fileStorage.GetPath(FileTypes.Image, documentId + "__preview");
        }

        public async Task<string> GetDocumentPreviewImage(string documentId)
        {
            var completion = new TaskCompletionSource<string>();

            var document = await this.GetDocumentAsync(documentId);

            using (var page = document.GetPage(1))
            {
                var rendered = this.RenderImage(page);

                NSApplication.SharedApplication.InvokeOnMainThread(() =>
                {
                    // Only starts the path lookup on the main thread. The scaling and saving run
                    // in the continuation, which sets the completion on every branch (null on
                    // failure), so the await below always ends.
                    this.DocumentPreviewPath(documentId).ContinueWith(t =>
                    {
                        if (t.IsFaulted)
                        {
                            this._log.Error(t.Exception, "Error rendering pdf preview");
                            completion.SetResult(null);
                            return;
                        }

                        if (rendered == null)
                        {
                            completion.SetResult(null);
                            return;
                        }

                        try
                        {
                            const int targetSize = 256;
                            // Keeps the aspect ratio: a 612x792 page gives 256 * 792 / 612 = 331
                            // pixels high.
                            var targetHeight = (int)(targetSize * rendered.Height / rendered.Width);

                            var targetFilePath = t.Result;

                            using (var color = CGColorSpace.CreateDeviceRGB())
                            using (var context = new CGBitmapContext(null, targetSize, targetHeight, 8, 4 * targetSize, color, CGBitmapFlags.PremultipliedFirst))
                            {
                                context.InterpolationQuality = CGInterpolationQuality.Default;
                                context.DrawImage(new CGRect(0, 0, targetSize, targetHeight), rendered);

                                using (var scaled = context.ToImage())
                                {
                                    var pngData = new NSBitmapImageRep(scaled).RepresentationUsingTypeProperties(NSBitmapImageFileType.Png, new NSDictionary());
                                    // Saved atomically, replacing any earlier preview of the same
                                    // document.
                                    pngData.Save(targetFilePath, true);
                                }
                            }

                            this._log.Info($"Created png at {targetFilePath}");

                            completion.SetResult(targetFilePath);
                        }
                        catch (Exception e)
                        {
                            this._log.Error(e, "Error rendering pdf preview");
                            completion.SetResult(null);
                        }
                    });
                });

                return await completion.Task;
            }
        }

        private CGImage RenderImage(CGPDFPage page)
        {
            // The media box in points sets the bitmap size at scale 1, e.g. a 612x792 page becomes
            // a 612x792 pixel image.
            var layout = page.GetBoxRect(CGPDFBox.Media);
            const float scale = 1f;
            var targetWidth = (int)(layout.Width * scale);
            var targetHeight = (int)(layout.Height * scale);
            CGImage image;
            using (var color = CGColorSpace.CreateDeviceRGB())
            {
                using (var context = new CGBitmapContext(null, targetWidth, targetHeight, 8, 4 * targetWidth, color, CGBitmapFlags.PremultipliedFirst))
                {
                    // Fills the bitmap white first so that parts the page does not paint come out
                    // white, not transparent.
                    context.SetRGBFillColor(1.0f, 1.0f, 1.0f, 1.0f);
                    context.FillRect(new CGRect(0, 0, targetWidth, targetHeight));
                    context.InterpolationQuality = CGInterpolationQuality.Default;

                    context.SetRenderingIntent(CGColorRenderingIntent.Default);

                    // The bitmap and the page share bottom-up coordinates, so no flip is needed.
                    context.ScaleCTM(scale, scale);
                    context.DrawPDFPage(page);
                    image = context.ToImage();
                }
            }

            return image;
        }
    }
}
