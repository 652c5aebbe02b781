/*
 * Model for one bookmark: the mark's id, type, page number and color, plus course-level fields.
 * The DTO constructor only stores the DTO, so Id, type, page and color must be set separately, as
 * Layer's DTO constructor does in its object initializer.
 */
using System;
using System.Collections.Generic;
using Wellevia.ClientApp.ScoreViewer.Controls.Courses;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models
{
    public class BookMark
    {
        private BookMarkDto _bookMarkDto;
        private string _id;
        private BookMarkType _bookMarkType;
        private int _pageNumber;
        private string _colorHex;

        public BookMark()
        {
        }

        public BookMark(BookMarkDto bookMarkDto)
        {
            BookMarkDto = bookMarkDto;
        }

        /// <summary>
        /// Write-only; nothing in this class reads the stored DTO.
        /// </summary>
        public BookMarkDto BookMarkDto { set => _bookMarkDto = value; }
        public string Id { get => _id; set => _id = value; }
        public BookMarkType BookMarkType { get => _bookMarkType; set => _bookMarkType = value; }
        public int PageNumber { get => _pageNumber; set => _pageNumber = value; }
        public string ColorHex { get => _colorHex; set => _colorHex = value; }

        /// <summary>
        /// A course bookmark: its title, owner, sync state, payload, layers by name and the scores
        /// it was last used on.
        /// </summary>
        public int Downloaded { get; set; }
        public int Favorite { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string OwnerId { get; set; }
        public DateTime? SyncedDate { get; set; }
        public int Version { get; set; }
        public string Title { get; set; }
        public bool InitialCourseLoad { get; set; }
        public List<ExtendedRecent> Recent { get; set; }
        public string CreatedBy { get; set; }
        public string Payload { get; set; }
        public Dictionary<string, Layer> LayerDictionary { get; set; }
    }
}
