using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AppKit;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Xunit;

namespace Wellevia.Tests.Mac
{
    /// <summary>
    /// The playlist's edit screen: a row's check box picks its item, and the delete button, then
    /// titled Remove, removes the picked items from the playlist.
    /// </summary>
    public class PlaylistItemsDeleteTests
    {
        [Fact]
        public void ItemPickedByItsCheckBoxIsRemovedFromThePlaylist()
        {
            using var app = new MacApp();
            app.SignIn();
            var playlists = Mvx.IoCProvider.Resolve<IPlatformInvoke<IPlaylistApi>>();
            var id = playlists.Invoke(api => api.Create(new PlaylistCreateModel
            {
                Title = "Trio parts " + Guid.NewGuid().ToString("N").Substring(0, 6),
                Mode = PlaylistMode.Private,
                Items = new List<PlaylistItemLinkModel>
                {
                    new PlaylistItemLinkModel { LinkType = LinkType.Instrument, ResourceRef = "pt-mozart-525-va", ResourceOwnerRef = "ed-mozart-525" },
                    new PlaylistItemLinkModel { LinkType = LinkType.Instrument, ResourceRef = "pt-mozart-525-vc", ResourceOwnerRef = "ed-mozart-525" },
                },
            })).Result.Id;
            try
            {
                AppLinkTests.Open(app, "wellevia://playlist/" + id);
                app.WaitForViewModel<PlaylistViewModel>();
                app.WaitUntil(() => !app.Window.BtnEdit.Hidden, "the Edit button");
                app.Click(app.Window.BtnEdit);
                app.WaitForViewModel<PlaylistEditViewModel>();
                var rows = app.Part<NSTableView>(app.Screen, "tblView");
                app.WaitUntil(() => rows.RowCount == 2, "the playlist's two parts");

                app.Click(app.Part<NSButton>(app.Read(() => (PlaylistEditCell)rows.GetView(0, 0, true)), "btnCheck"));
                var delete = app.Part<RoundedButton>(app.Screen, "_buttonDeletePlaylist");
                app.WaitUntil(() => delete.StringValue == "Remove", "the Remove button");
                app.Click(delete);
                Assert.True(SpinWait.SpinUntil(() => playlists.Invoke(api => api.GetItems(id)).Result.Count == 1, TimeSpan.FromSeconds(10)));
                Assert.Equal("pt-mozart-525-vc", playlists.Invoke(api => api.GetItems(id)).Result.Single().Link.ResourceRef);
            }
            finally
            {
                playlists.Invoke(api => api.Delete(id, CancellationToken.None)).Wait();
            }
        }
    }
}
