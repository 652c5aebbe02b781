/*
 * Describes a change to a playlist: its CRUD type, the playlist reference, title, description,
 * cover images, item view models and deletion details.
 */
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Models
{
    public class PlaylistUpdateState
    {
        #region Properties

        /// <summary>
        /// Says which kind of change the other values describe.
        /// </summary>
        public CRUDType UpdateType { get; set; }

        public string PlaylistRef { set; get; }

        public string Title { set; get; }

        public string Description { set; get; }

        public string Cover { set; get; }
        public string HeaderCover { set; get; }

        public IList<BaseItemViewModel> Items { set; get; }

        /// <summary>
        /// Whether a playlist left the list, and how many did.
        /// </summary>
        public bool IsDeleted { set; get; }

        public int DeletedItemsCount { set; get; }

        #endregion
    } 
}
