using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.PresetSymbolTabs;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.ColorPickerCell;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Controls;
using Wellevia.ClientApp.ScoreViewer.Controls.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;
using Wellevia.Tests.ScoreViewer;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The score viewer's symbol panels, shown from the palette's buttons and picked in as the user clicks them.
    /// </summary>
    public class ScoreViewerSymbolPanelTests
    {
        private static IEnumerable<NSView> Descendants(NSView view) => view.Subviews.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        [Fact]
        public void ThePresetSymbolPanelShowsFromItsPaletteButtonAndASymbolAndAColourClickedInItAreSelected()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var panel = app.Read(() => page.Find<PresetSymbolsView>().Single());
            var control = app.Read(() => Descendants(app.Window.ContentView).OfType<PresetSymbolsViewControl>().Single());
            Assert.True(app.Read(() => control.Superview.Hidden));

            // After Annotate and another tool, the first click chooses the preset tool, the second shows its panel.
            app.OnMainThread(() => page.Click("Annotate"));
            app.OnMainThread(() => page.Click("Pen"));
            app.OnMainThread(() => page.Click("Preset symbols"));
            Assert.False(app.Read(() => panel.IsVisible));
            app.OnMainThread(() => page.Click("Preset symbols"));
            Assert.True(app.Read(() => panel.IsVisible));
            Assert.False(app.Read(() => control.Superview.Hidden));

            // A wheel turned over the open panel, at the view's right edge, leaves the score's scale; turned over the score beside it, it zooms.
            var scale = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX);
            void Wheel(int x, int y) => app.OnMainThread(() => NSApplication.SharedApplication.SendEvent(new NSEvent { Type = NSEventType.ScrollWheel, ScrollingDeltaY = 4, LocationInWindow = new CoreGraphics.CGPoint(x, y) }));
            Wheel(1300, 450);
            Assert.Equal(scale, app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX));
            Wheel(300, 200);
            Assert.NotEqual(scale, app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.ScaleX));

            // A colour clicked in the panel's strip (the fifth, red), before any symbol, becomes the colour of the symbol picked next.
            var colours = app.Read(() => Descendants(control).OfType<PresetSymbolColorPickerCellView>().ToList());
            Assert.Equal(9, colours.Count);
            app.Click(app.Read(() => colours[4].ContainerView));

            // The panel's Common tab lists the common symbols; a click on one makes it the selected symbol.
            app.Click(app.Part<PresetTabItem>(control, "_commonTabBtn"));
            var tabs = app.Part<Dictionary<Type, MvxViewController>>(control, "_tabControllers");
            var common = app.Part<NSCollectionView>(tabs[typeof(PresetSymbolCommonTabViewController)], "PresetSymbolCommonCollectionView");
            var cell = app.WaitFor(() => common.Subviews.OfType<PresetSymbolCellView>().FirstOrDefault(), "the common symbols");
            var drawn = app.Part<string>(app.Read(() => cell.PresetSymbolDrawerView), "_svgPath");
            Assert.Null(app.Read(() => page.SelectedPresetSymbol));
            app.Click(app.Read(() => cell.PresetSymbolClickView));
            var selected = app.Read(() => page.SelectedPresetSymbol);
            Assert.NotNull(selected);
            Assert.Equal(drawn, selected.SvgPath);
            Assert.True(app.Read(() => selected.IsSelected));
            Assert.Equal("red", app.Read(() => MvvmCross.Mvx.IoCProvider.Resolve<IPresetSymbolService>().SelectedPresetSymbol.Color));

            // A click on the page places it there, in red, about as large as a note's mark (its larger side a
            // few hundredths of the page's width).
            var earlier = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList());
            app.OnMainThread(() => page.Drag(1, new Xamarin.Forms.Point(600, 500), new Xamarin.Forms.Point(600, 500)));
            var placed = app.Read(() => page.ViewModel().AnnotationViewModel.Layers.SelectMany(layer => layer.DrawElements).Except(earlier).Single());
            Assert.Equal(SkiaSharp.SKColor.Parse("#FF3034"), app.Read(() => placed.SkPaint.Color));
            var pageWidth = app.Read(() => page.KdaView().CurrentPage.PageModel.Width);
            Assert.InRange(app.Read(() => System.Math.Max(placed.Bounds.Width, placed.Bounds.Height)) / pageWidth, 0.02, 0.1);
            var centre = app.Read(() => page.KdaView().ViewState.KdaRenderMatrix.MapPoint(placed.Bounds.MidX, placed.Bounds.MidY));
            Assert.InRange(centre.X / Xamarin.Forms.Device.Info.ScalingFactor, 595, 605);
        }

        [Fact]
        public void TheAllTabListsEverySymbolAndTheFavouritesButtonAddsAndRemovesTheSelectedOneInTheFavouritesTab()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var control = app.Read(() => Descendants(app.Window.ContentView).OfType<PresetSymbolsViewControl>().Single());
            app.OnMainThread(() => page.Click("Preset symbols"));
            app.OnMainThread(() => page.Click("Preset symbols"));
            var tabs = app.Part<Dictionary<Type, MvxViewController>>(control, "_tabControllers");
            // Read on the main thread: the cells a tab's list shows, and the symbol a cell draws.
            var allList = app.Part<NSCollectionView>(tabs[typeof(PresetSymbolAllTabViewController)], "PresetSymbolAllCollectionView");
            var favouritesList = app.Part<NSCollectionView>(tabs[typeof(PresetSymbolFavoritesTabViewController)], "PresetSymbolFavoritesCollectionView");
            PresetSymbolCellView[] Cells(NSCollectionView list) => list.Subviews.OfType<PresetSymbolCellView>().ToArray();
            string Drawn(PresetSymbolCellView cell) => (string)typeof(SvgDrawerView).GetField("_svgPath", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(cell.PresetSymbolDrawerView);

            // The All tab lists the server's five symbols, a section for each of their three categories,
            // "Up bow", which is not a common one, among them; a search for "bow" lists the two bows.
            app.Click(app.Part<PresetTabItem>(control, "_allTabBtn"));
            app.WaitUntil(() => Cells(allList).Length == 5, "the five symbols");
            Assert.Equal(3, (int)app.Read(() => ((PresetSymbolsAllTabWithSectionsDataSource)allList.DataSource).GetNumberOfSections(allList)));
            var search = app.Part<RoundedSearchField>(tabs[typeof(PresetSymbolAllTabViewController)], "_searchTextField");
            app.Type(search.TextField, "bow");
            app.WaitUntil(() => Cells(allList).Length == 2, "the two bows");
            var service = app.Read(() => MvvmCross.Mvx.IoCProvider.Resolve<IPresetSymbolService>());
            var upBow = app.Read(() => service.PresetSymbolsAll.Items.Single(symbol => symbol.Title == "Up bow"));
            app.Click(app.Read(() => Cells(allList).Single(shown => Drawn(shown) == upBow.SvgPath).PresetSymbolClickView));
            Assert.Equal(upBow.PresetSymbolId, app.Read(() => page.SelectedPresetSymbol?.Id));

            // The favourites button makes it a favourite, which the Favourites tab then lists; pressed again,
            // it is no longer one.
            var favourites = app.Part<ViewWithCommand>(control, "FavoritesClickableView");
            app.Click(favourites);
            app.Click(app.Part<PresetTabItem>(control, "_favoritesTabBtn"));
            app.WaitUntil(() => Cells(favouritesList).Select(Drawn).SequenceEqual(new[] { upBow.SvgPath }), "the favourite listed");
            // The panel opened again lists it in the Favourites tab from the stored favourites; picked there, the
            // button takes it out.
            var favVm = app.Read(() => ((Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols.PresetSymbolsFavoritesViewModel)((MvxViewController)tabs[typeof(PresetSymbolFavoritesTabViewController)]).ViewModel));
            var first = app.Read(() => favVm.Items.Single());
            app.OnMainThread(() => page.Click("Preset symbols"));
            app.OnMainThread(() => page.Click("Preset symbols"));
            app.WaitUntil(() => favVm.Items.SingleOrDefault() is { } listed && listed != first, "the favourites read again");
            app.WaitUntil(() => Cells(favouritesList).Select(Drawn).SequenceEqual(new[] { upBow.SvgPath }), "the favourite listed again");
            app.Click(app.Read(() => Cells(favouritesList).Single().PresetSymbolClickView));
            app.Click(favourites);
            app.WaitUntil(() => Cells(favouritesList).Length == 0, "the favourite removed");

            // The search field's cancel button clears the search: the All tab lists the five symbols again.
            app.Click(app.Part<PresetTabItem>(control, "_allTabBtn"));
            app.Click(search.ButtonCanel);
            app.WaitUntil(() => Cells(allList).Length == 5, "the five symbols again");
            System.Threading.Thread.Sleep(500);
            Assert.Equal(5, app.Read(() => Cells(allList).Length));
        }

        [Fact]
        public void TheDynamicSymbolMenuShowsFromItsPaletteButtonAndASymbolClickedInItIsTheSelectedType()
        {
            using var app = new MacApp();
            var page = ScoreViewerTests.OpenPart(app, "VIOLIN I");
            var menu = app.Read(() => page.Find<DynamicSymbolsView>().Single());
            var control = app.Read(() => Descendants(app.Window.ContentView).OfType<DynamicSymbolsViewControl>().Single());

            // After Annotate and another tool, the first click chooses the dynamic symbol tool, the second opens its menu.
            app.OnMainThread(() => page.Click("Annotate"));
            app.OnMainThread(() => page.Click("Pen"));
            app.OnMainThread(() => page.Click("Dynamic symbols"));
            Assert.False(app.Read(() => menu.IsVisible));
            app.OnMainThread(() => page.Click("Dynamic symbols"));
            Assert.True(app.Read(() => menu.IsVisible));
            // Shown with every view that holds it, up to the page and the window's view.
            bool Shown() => app.Read(() =>
            {
                for (var view = (Xamarin.Forms.Element)menu; view is Xamarin.Forms.VisualElement shown; view = view.Parent)
                    if (!shown.IsVisible)
                        return false;
                for (NSView view = control; view != null; view = view.Superview)
                    if (view.Hidden)
                        return false;
                return true;
            });
            Assert.True(Shown());
            // Open, its control has a real size on the view that shows the score, and its cells lie within it.
            Assert.True(app.Read(() =>
            {
                var screen = control.Superview;
                while (screen.Superview != app.Window.ContentView)
                    screen = screen.Superview;
                var frame = new CoreGraphics.CGRect(screen.ConvertPointFromView(new CoreGraphics.CGPoint(0, 0), control), control.Frame.Size);
                return !frame.IsEmpty && screen.Bounds.Contains(frame)
                    && Descendants(control).OfType<DynamicSymbolCellView>().All(cell => control.Bounds.Contains(control.ConvertPointFromView(new CoreGraphics.CGPoint(0, 0), cell)));
            }));

            // A symbol clicked in the menu becomes the selected symbol type.
            var service = app.Read(() => MvvmCross.Mvx.IoCProvider.Resolve<IDynamicSymbolsService>());
            var cells = app.Read(() => Descendants(control).OfType<DynamicSymbolCellView>().ToList());
            var (cell, symbol, type) = app.Read(() => cells.Select(shown => (shown, item: (DynamicSymbolCollectionItemViewModel)shown.DataContext))
                .SelectMany(shown => service.Symbols.Where(known => known.Key != service.SelectedSymbolType && known.Value.IconPath == shown.item.SvgPath).Select(known => (shown.shown, shown.item, known.Key)))
                .First());
            Assert.NotEqual(type, app.Read(() => service.SelectedSymbolType));
            app.Click(app.Part<ViewWithCommand>(cell, "DynamicSymbolsClickableView"));
            Assert.Equal(type, app.Read(() => service.SelectedSymbolType));
            Assert.True(app.Read(() => symbol.IsSelected));

            // Closed, it hides with the bar that showed for it; the navigation mode's Navigator button shows it again.
            var host = app.Read(() => page.Find<NavbarWithSubNavBar>().Single());
            app.OnMainThread(() => page.Click("Dynamic symbols"));
            Assert.False(app.Read(() => menu.IsVisible || host.IsVisible));
            app.OnMainThread(() => page.Click("Navigation"));
            var button = app.Read(() => page.Find<NavbarView>().Single().GetNavButtonInNavigationMode());
            app.OnMainThread(() => ((Xamarin.Forms.TapGestureRecognizer)button.TapGestureRecognizers.Single()).SendTapped(button));
            Assert.True(Shown());
        }
    }
}
