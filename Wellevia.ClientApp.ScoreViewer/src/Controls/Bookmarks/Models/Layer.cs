/*
 * A bookmark layer: id, name, visible, active and temporary flags, timestamps and its bookmarks.
 * It is built from a name alone or from a LayerDto. The DTO path maps each bookmark DTO to a
 * BookMark and parses its type string, using the enum's default value when parsing fails; it then
 * copies the course fields. Changed handlers are stored, but nothing in this class raises the
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models
{
    public class Layer
    {
        private string _name;
        private bool _isVisible;
        private bool _isActive;
        private DateTime? _updatedAt;
        private IList<BookMark> _bookmarks;
        /// <summary>
        /// Backing delegate for Changed, combined and removed by the custom accessors.
        /// </summary>
        private EventHandler _changed;
        private string _id;
        private DateTime _createdAt;
        private bool _isTemporary;

        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => _changed += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => _changed -= value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Layer(string name) => _name = name;

        /// <summary>
        /// The layer as the DTO holds it, with its bookmarks.
        /// </summary>
        public Layer(LayerDto dto)
            : this(dto.Id, dto.Name, dto.IsActive, dto.IsVisible, dto.CreatedAt, dto.UpdatedAt,
                dto.Bookmarks?.Select(item => new BookMark(item) { Id = item.Id, BookMarkType = Enum.TryParse<BookMarkType>(item.BookMarkType, out var type) ? type : default, PageNumber = item.PageNumber, ColorHex = item.Color }).ToList())
        {
            (Type, OwnerId, ScoreId, DisplayDate, Expires, SyncedDate, Version) = (dto.LayerType, dto.OwnerId, dto.ScoreId, dto.DisplayDate, dto.Expires, dto.SyncedDate, dto.Version);
        }

        /// <summary>
        /// Keeps the list reference itself. Because updatedAt is not nullable here, layers built
        /// this way always have an UpdatedAt value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Layer(
            string id,
            string name,
            bool isActive,
            bool isVisible,
            DateTime createdAt,
            DateTime updatedAt,
            IList<BookMark> list)
        {
            _id = id;
            _name = name;
            _isActive = isActive;
            _isVisible = isVisible;
            _createdAt = createdAt;
            _updatedAt = updatedAt;
            _bookmarks = list;
        }

        public string Id { get => _id; set => _id = value; }
        public DateTime CreatedAt { get => _createdAt; set => _createdAt = value; }
        public DateTime? UpdatedAt { get => _updatedAt; set => _updatedAt = value; }
        /// <summary>
        /// Only code in the same assembly can mark a layer temporary.
        /// </summary>
        public bool IsTemporary { get => _isTemporary; internal set => _isTemporary = value; }
        public bool IsVisible { get => _isVisible; set => _isVisible = value; }
        public bool IsActive { get => _isActive; set => _isActive = value; }
        public string Name { get => _name; set => _name = value; }
        /// <summary>
        /// Exposed only as IEnumerable, so callers can't add or remove through it. It is null when
        /// no list was supplied, which is why callers check for null first.
        /// </summary>
        public IEnumerable<BookMark> Bookmarks => _bookmarks;

        /// <summary>
        /// A course layer's kind, owner, score, shown and expiry dates and sync state.
        /// </summary>
        public string Type { get; set; }
        public string OwnerId { get; set; }
        public string ScoreId { get; set; }
        public DateTime? DisplayDate { get; set; }
        public DateTime? Expires { get; set; }
        public DateTime? SyncedDate { get; set; }
        public int Version { get; set; }
    }
}
