/*
 * A bookmark on one page of a score, with its id, creation time, and type and colour held as plain
 * strings.
 */
using System;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class BookmarkModel
    {
        public string Id { get; set; }

        public DateTime CreatedAt { get; set; }

        public int PageNumber { get; set; }

        public string BookMarkType { get; set; }

        public string Color { get; set; }
    }
}
