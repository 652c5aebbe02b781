using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Tests.ScoreViewer;
using Xamarin.Forms;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The viewer's "Import annotations" on a page the user has drawn on already.
    /// </summary>
    public class ViewerImportTests
    {
        [Fact]
        public void AnImportAddsTheImportedLayerAndKeepsTheLocalStroke()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN II");
            var part = app.Read(() => page.ResourceId);
            app.OnMainThread(() => page.Click("Pen"));
            app.OnMainThread(() => page.Drag(1, Enumerable.Range(0, 7).Select(i => new Point(600 + 20 * i, 400)).ToArray()));
            var local = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Single());
            var store = app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>());
            app.WaitUntil(() => store.FindBy(part, 1).Result?.DrawElements?.Count == 1, "the local stroke stored");

            // Anna's other device drew on the same page, on a layer of its own.
            var element = new DrawElementModel { Id = Guid.NewGuid().ToString(), LayerId = "layer-phone", Svg = "M 100 100 L 300 100", Color = "#ff0000", StrokeWidth = 4, Style = "Stroke", TimeAdded = DateTime.UtcNow };
            Assert.True(app.Read(() => Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationSyncApi>()).Push(new[] { new InstrumentPageAnnotationModel { Id = Guid.NewGuid().ToString(),
                Resource = new LinkModel { LinkType = Wellevia.Shared.LinkType.Instrument, ResourceRef = part }, PageNumber = 1, DrawElements = new List<DrawElementModel> { element } } }).Result);

            app.OnMainThread(() => page.Click("Import annotations"));
            app.WaitUntil(() => page.ViewModel().AnnotationViewModel.Layers.Any(layer => layer.Id == "layer-phone" && layer.DrawElements.Any(drawn => drawn.Id == element.Id)), "the imported layer");
            Assert.Contains(app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Select(drawn => drawn.Id).ToList()), id => id == local.Id);
            Assert.Equal(new[] { element.Id, local.Id }.OrderBy(id => id), app.Read(() => store.FindBy(part, 1).Result.DrawElements.Select(stored => stored.Id).OrderBy(id => id).ToList()));
        }
    }
}
