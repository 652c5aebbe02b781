using System.Collections.Generic;
using MvvmCross.Plugin.Messenger;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;

namespace Wellevia.ClientApp.Core.Messages
{
    /// <summary>
    /// Sent through the messenger when playlists are created or removed, or the listed count
    /// changes; Status tells which, and the other properties carry its data.
    /// </summary>
    public class PlaylistUpdatedMessage : MvxMessage
    {
        public PlaylistUpdatedMessage(PlaylistUpdateStatus status)
        {
            Status = status;
        }

        public PlaylistUpdateStatus Status { get; private set; }

        public IList<PlaylistModel> Playlists { get; set; } = new List<PlaylistModel>();

        /// <summary>
        /// Links of the playlists removed, for a RemoveLinks change.
        /// </summary>
        public IList<LinkModel> EntityChanges { get; set; } = new List<LinkModel>();

        public int Count { get; set; }
    }
}
