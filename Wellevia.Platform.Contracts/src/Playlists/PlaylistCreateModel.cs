/*
 * Carries the values for creating a playlist: a title, a description, genre strings, a mode and
 * the linked items. All are plain settable properties with no validation or defaults.
 */
namespace Wellevia.Platform.Contracts.Playlists
{
    using System;
    using System.Collections.Generic;
    using Wellevia.Shared;

    public class PlaylistCreateModel
    {
        #region Public Properties

        public string Title
        {
                        get;
                        set;
        }

        public string Description
        {
                        get;
                        set;
        }

        /// <summary>
        /// Genre is a list, so several genres can be given; if it is never set it stays null.
        /// </summary>
        public IList<String> Genre
        {
                        get;
                        set;
        }

        public PlaylistMode Mode
        {
                        get;
                        set;
        }

        public IList<PlaylistItemLinkModel> Items
        {
                        get;
                        set;
        }
        #endregion
    }
}
