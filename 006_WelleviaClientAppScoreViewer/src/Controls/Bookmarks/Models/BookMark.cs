using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models
{
    /// <summary>
    /// One marker on a page. Only type, page and colour can be read back; the DTO and Id are
    /// write-only.
    /// </summary>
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

        /// <summary>
        /// Stores the DTO only; type, page and colour keep their defaults.
        /// </summary>
        public BookMark(BookMarkDto bookMarkDto)
        {
            BookMarkDto = bookMarkDto;
        }

        public BookMarkDto BookMarkDto { set => _bookMarkDto = value; }
        public string Id { set => _id = value; }
        public BookMarkType BookMarkType { get => _bookMarkType; set => _bookMarkType = value; }
        public int PageNumber { get => _pageNumber; set => _pageNumber = value; }
        public string ColorHex { get => _colorHex; set => _colorHex = value; }
    }
}
