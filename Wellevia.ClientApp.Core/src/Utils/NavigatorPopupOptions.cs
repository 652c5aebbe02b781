/*
 * Carries the navigator popup's current choices between views. Each autoplay setter stores its
 * flag and then raises OnAutoplayChanged with the new value, so a listener learns the value but
 * not which flag changed.
 */
using System;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Utils
{
    public class NavigatorPopupOptions
    {
        private bool _isAutoplayPlaylistParts;
        private bool _isAutoplayEditionParts;

        public event EventHandler<bool> OnAutoplayChanged;

        /// <summary>
        /// Write-only from outside. The event fires on every set, even when the value is unchanged.
        /// </summary>
        public bool IsAutoplayEditionParts
        {
            set
            {
                _isAutoplayEditionParts = value;
                OnAutoplayChanged?.Invoke(this, value);
            }
        }

        public bool IsAutoplayPlaylistParts
        {
            set
            {
                _isAutoplayPlaylistParts = value;
                OnAutoplayChanged?.Invoke(this, value);
            }
        }

        public string SelectedPlaylistId { get; set; }

        public string SelectedPlaylistTitle { get; set; }

        public NavigatorTabType SelectedTab { get; set; }

        public SystemPopupType Type { get; set; }

        /// <summary>
        /// How the open score was reached; uploads take their parts from the open item only.
        /// </summary>
        public LinkType LinkType { get; set; }

        /// <summary>
        /// Type and LinkType keep their values. The two flag writes raise OnAutoplayChanged twice,
        /// each time with false.
        /// </summary>
        public void Reset()
        {
            IsAutoplayEditionParts = false;
            IsAutoplayPlaylistParts = false;
            SelectedPlaylistId = null;
            SelectedPlaylistTitle = null;
            SelectedTab = NavigatorTabType.Parts;
        }
    }
}
